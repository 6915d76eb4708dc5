#!/usr/bin/env bash
# Builds the whole solution and runs the tests under Mono. Starts the local PostgreSQL cluster
# when it is not running (PostgreSQL refuses to run as root, so pg_ctlcluster starts it as its
# own user) and gives the tests a login role on 127.0.0.1.
set -euo pipefail
cd "$(dirname "$0")"

export PGHOST="${PGHOST:-127.0.0.1}" PGPORT="${PGPORT:-5432}" PGUSER="${PGUSER:-calsalia}" PGPASSWORD="${PGPASSWORD:-calsalia}"
if ! pg_isready -q -h "$PGHOST" -p "$PGPORT"; then
    cluster=$(pg_lsclusters -h | awk 'NR==1 {print $1 " " $2}')
    pg_ctlcluster $cluster start
    for _ in $(seq 30); do pg_isready -q -h "$PGHOST" -p "$PGPORT" && break; sleep 1; done
fi
runuser -u postgres -- env -u PGHOST -u PGUSER -u PGPASSWORD psql -q -p "$PGPORT" -c "DO \$\$ BEGIN
    IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname = '$PGUSER') THEN
        CREATE ROLE $PGUSER LOGIN SUPERUSER PASSWORD '$PGPASSWORD';
    END IF;
END \$\$;"

dotnet build CalsaLia.sln
MONO_IOMAP=all dotnet test tests/CalsaLia.Tests.csproj --no-build
