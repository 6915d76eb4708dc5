/*
 * Produces the PostgreSQL SQL that sets up and seeds the program's store. Most methods only return
 * SQL text for a caller to run: one creates the database, one registers the plpgsql language, one
 * creates the tables, indexes and two upsert functions, and one seeds the key_value table.
 * BuildDatabase must run before PostBuild, because PostBuild alters player_pdi and inserts into
 * key_value, and both tables come from BuildDatabase. UpdateDatabase differs from the others: it
 * runs its change itself through PgDatabaseHelper and returns nothing.
 */
using Common;
using System.Runtime.CompilerServices;

namespace ZenreVex.Database.Queries
{
    /// <summary>
    /// Holds only static members and keeps no state, so the order of use is set entirely by the
    /// caller.
    /// </summary>
    public class CreateDatabaseQueries
    {
        /// <summary>
        /// NoInlining keeps the JIT from folding this method into its callers, so it stays a
        /// separate frame in stack traces; the same attribute is on every method here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CreateDatabase(string dbName)
        {
            // Doubling each double quote escapes the name inside the quoted identifier, so my"db
            // becomes "my""db". A null name formats as an empty string, giving "", which
            // PostgreSQL rejects as a zero-length identifier. CONNECTION LIMIT -1 means no limit
            // on connections.
            return string.Format(@"
                CREATE DATABASE ""{0}"" WITH 
                ENCODING = 'UTF8' TABLESPACE = pg_default 
                CONNECTION LIMIT = -1;", dbName?.Replace("\"", "\"\""));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CreateLanguage()
        {
            // Registers plpgsql through a C call handler in the server's library directory.
            // BuildDatabase defines its functions in plpgsql, so the language must exist in the
            // target database first. Neither statement uses OR REPLACE, so running this a second
            // time on the same database raises an error.
            return @"
                CREATE FUNCTION plpgsql_call_handler () RETURNS language_handler
                    AS '$libdir/plpgsql', 'plpgsql_call_handler'
                    LANGUAGE c;

                CREATE TRUSTED PROCEDURAL LANGUAGE plpgsql HANDLER plpgsql_call_handler;";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BuildDatabase()
        {
            // string.Format gets no arguments here, so any literal brace added to the script would
            // have to be written doubled. Each upsert function loops: it tries an UPDATE and
            // returns if a row matched. Otherwise it INSERTs inside a sub-block that swallows
            // unique_violation, so if another session inserts the same key first, the loop goes
            // back and updates that row.
            return string.Format(@"

            
            CREATE TABLE handhistory
            (
                hh_id serial PRIMARY KEY,
                date_played timestamp without time zone,
                room_id smallint,
                gamenumber bigint,
                hh text,
                last_import_nmb integer DEFAULT 0
            );

            CREATE TABLE player_pdi
            (
                id serial PRIMARY KEY,
                nickname text,
                room_id integer,
                pdi bytea,                 
                pdi_map bytea,
                winnings_summary bytea,
                hands_count integer
            );

            CREATE TABLE key_value
            (
                key text PRIMARY KEY,
                value text
            );

            CREATE TABLE players
            (
                player_id serial,
                room_id integer,
                nickname text,
                vpip_cases integer DEFAULT 0,
                pfr_cases integer  DEFAULT 0,
                vpip_opps integer DEFAULT 0,
                limp_cases integer  DEFAULT 0,
                limp_opps integer DEFAULT 0,
                hands integer DEFAULT 0
            );

            CREATE TABLE filters_ids
            (
                long_id integer,
                short_id integer
            );

            CREATE TABLE filter_groups_ids
            (
                long_id integer,
                short_id integer
            );

            CREATE TABLE imported_files
            (
                file_path text,
                last_modified_date timestamp without time zone,
                file_size bigint
            );

            CREATE TABLE reports
            (
                report_id integer PRIMARY KEY,
                header bytea,
                data bytea
            );

            CREATE TABLE tournament_summaries
            (
                id serial PRIMARY KEY,
                tournament_id bigint,
                room_id smallint,
                summary text,                
                data bytea,
                last_import_nmb integer
            );

            CREATE TABLE heroes
            (
                id serial PRIMARY KEY,
                nickname text,
                room_id smallint,
                heroId smallint
            );



            CREATE INDEX room_nickname ON players (nickname, room_id);
            CREATE INDEX nickname_room ON player_pdi (nickname, room_id);
            CREATE INDEX room_gamenumber ON handhistory (room_id,gamenumber);
            CREATE INDEX last_import_nmb_idx ON handhistory (last_import_nmb);
            CREATE INDEX date_played_idx on handhistory (date_played);
            CREATE INDEX file_path_idx on imported_files (file_path);
            CREATE INDEX room_tournament_idx on tournament_summaries (room_id, tournament_id);
            CREATE INDEX last_import_nmb_trny_idx ON tournament_summaries (last_import_nmb);

              CREATE OR REPLACE FUNCTION update_player(room_id integer, nickname text, vpip real, pfr real, hands integer)
              RETURNS void AS
            $BODY$BEGIN
                    LOOP
                        UPDATE players SET players.vpip = $3, players.pfr = $4, players.hands = $5 WHERE players.room_id = $1 AND players.nickname = $2;
                        IF found THEN
                            RETURN;
                        END IF;
                        BEGIN
                            INSERT INTO players VALUES (nextval('player_id_sec'),room_id,nickname,vpip,pfr,hands);
                            RETURN;
                        EXCEPTION WHEN unique_violation THEN
                        END;
                    END LOOP;
                END;$BODY$
              LANGUAGE plpgsql VOLATILE
              COST 100;
            ALTER FUNCTION update_player(integer, text, real, real, integer)
              OWNER TO postgres;

            CREATE OR REPLACE FUNCTION update_imported_file(filepath text, lastmodifieddate timestamp, filesize bigint)
              RETURNS void AS
            $BODY$BEGIN
                    LOOP
                        UPDATE imported_files SET last_modified_date = lastmodifieddate, file_size = filesize WHERE file_path = filepath;
                        IF found THEN
                            RETURN;
                        END IF;
                        BEGIN
                            INSERT INTO imported_files VALUES (filepath, lastmodifieddate, filesize);
                            RETURN;
                        EXCEPTION WHEN unique_violation THEN
                        END;
                    END LOOP;
                END;$BODY$
              LANGUAGE plpgsql VOLATILE
              COST 100;
            ALTER FUNCTION update_imported_file(text, timestamp, bigint)
              OWNER TO postgres;
            
            ");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateDatabase()
        {
            // Runs against the live database instead of returning SQL. It targets the
            // winnings_summary column that BuildDatabase's player_pdi definition already contains.
            PgDatabaseHelper.AddColumnIfNotExists("player_pdi", "winnings_summary", "bytea");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PostBuild()
        {
            // In this interpolated verbatim string, the only hole inserts a constant literal, and
            // any other literal brace would need doubling. STORAGE EXTERNAL makes PostgreSQL keep
            // large pdi values out of line and uncompressed, which speeds up partial reads of the
            // bytea. key is the primary key of key_value, so running this script twice fails with
            // a duplicate key error. The counters start at 0 and the date bounds start as empty
            // strings.
            return $@"            
            ALTER TABLE player_pdi ALTER COLUMN pdi SET STORAGE EXTERNAL;

            INSERT INTO key_value VALUES
            ('dbversion', '{"20160521"}'),
            ('import_nmb', '1'),
            ('built_hands_count','0'),
            ('hh_count','0'),
            ('hh_id_of_last_built_hand','0'),
            ('max_imported_summary_id','0'),
            ('tournament_summaries_count','0'),
            ('tournament_summaries_built_count','0'),
            ('is_handhistory_consistent','1'),
            ('is_players_pdi_consistent','1'),
            ('min_date_played',''),
            ('max_date_played','');
";
        }
    }
}
