/*
 * Migrates saved filter definitions from an older serialized model to the current one.
 * ConvertFilters loads each old .filter file through RefactoredObjectConverter with the old
 * protobuf model and maps it with ConvertFilter. It saves the result with the current serializer
 * into a category folder taken from a matching .f marker file under Config\Editor\FilterList, then
 * deletes that marker tree. ConvertFilter hands each part to its own converter: street options,
 * action rows and parameters, ranges, bet sizing and hand-strength filters. A hand-strength
 * expression of numeric cell ids joined by &, |, ! and parentheses first gets parentheses around
 * each | operand from AddScopesForOr, then ConvertExpressionToCard parses it recursively into a
 * nested card tree.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ConvertFrom2_0Lib
{
    /// <summary>
    /// ConvertRange is an extension method, so this class has to stay static and top-level.
    /// </summary>
    public static class FilterConverter
    {
        /// <summary>
        /// Works relative to Environment.CurrentDirectory and changes the disk: each matched marker
        /// file is deleted, and at the end so is the whole FilterList folder.
        /// </summary>
        public static void ConvertFilters()
        {
            // filter tree markers
            string treeListPath = Environment.CurrentDirectory + "\\Config\\Editor\\FilterList";
            // Stays empty when the FilterList folder is missing, so every filter is then saved in
            // the root filter directory.
            List<string> filterTreeMarkers = new List<string>();

            if (Directory.Exists(treeListPath))
                filterTreeMarkers = Directory.GetFiles(treeListPath, "*.f", SearchOption.AllDirectories).ToList();

            RefactoredObjectConverter.ConvertAll<Old.Filter>(Environment.CurrentDirectory + "\\Config\\Filters\\", ".filter", oldFilter =>
            {
                var newFilter = ConvertFilter(oldFilter);
                // The match is a substring test on Name + ".f", and the first hit in the file list
                // wins. A marker ending in "\BigFlop.f" therefore also contains "Flop.f".
                string filterTreeMarker = filterTreeMarkers.FirstOrDefault(x => x.Contains(oldFilter.Name + ".f"));
                // Root directory for the current Filter type; a category subpath from the marker
                // is appended to it.
                string parentCategory = PathsProvider.GetAbsoluteDir<Filter>();

                if (filterTreeMarker != null)
                {
                    // The marker is only a placeholder file, so it is deleted once its path has
                    // been read.
                    File.Delete(filterTreeMarker);

                    // Example: for a marker "<cwd>\Config\Editor\FilterList\Preflop%\Open.f",
                    // taking out the base path, "Open.f" and the "%" leaves "\Preflop\".
                    // RemoveLast(1) then drops the trailing backslash, giving "\Preflop".
                    filterTreeMarker = filterTreeMarker
                        .Remove(Environment.CurrentDirectory + "\\Config\\Editor\\FilterList")
                        .Remove(oldFilter.Name + ".f")
                        .Remove("%");

                    filterTreeMarker = filterTreeMarker.RemoveLast(1);

                    // A marker lying directly in FilterList reduces to "\" and then to "". The
                    // filter then stays in the root directory.
                    if (filterTreeMarker.Length > 0)
                        parentCategory += filterTreeMarker;
                }

                // The category folder must exist before SaveObject writes into it.
                DirectoryHelper.CreateIfNotExists(parentCategory);

                // Saved with a default SaveLoadObjectProto, unlike the loader, which was given the
                // old protobuf model. The file name comes from the converted filter.
                new SaveLoadObjectProto().SaveObject(parentCategory + "\\" + newFilter.GetFileName(), newFilter);
            }, false, new SaveLoadObjectProto(Old.ProtobufOldModel.Model));

            // Runs after every filter has been converted, so markers that matched no filter are
            // removed as well.
            DirectoryHelper.DeleteIfExists(Environment.CurrentDirectory + "\\Config\\Editor\\FilterList");
        }

        /// <summary>
        /// When the old "default" flags are set, groups and bet sizing become empty lists or a
        /// fresh ConfigBetSizing instead of copying the stored values. BuildSecondDiagram is the
        /// negation of the old DoNotBuildSecondDiagram rule.
        /// </summary>
        public static Filter ConvertFilter(Old.Filter oldFilter)
        {
            Filter filter = new Filter
            {
                Id = oldFilter.Id,
                Name = oldFilter.Name,
                IsBase = oldFilter.IsBase,
                Streets = oldFilter.Streets.Select(ConvertStreetFilterOptions).ToList(),
                GroupsIds = oldFilter.IsPostflopDiagramGroupsDefault ? new List<int>() : oldFilter.GroupsIds,
                HandStregth = ConvertHandStrengthFilter(oldFilter.HandStregth),
                HandOptions = oldFilter.HandOptions.ToDictionary(kv => ConvertHandOptionParameter(kv.Key), kv => kv.Value),
                BoardGroupsIds = oldFilter.IsBoardGroupsDefault ? new List<int>() : oldFilter.BoardGroupsIds,
                BetSizing = oldFilter.IsBetSizingGroupsDefault ? new ConfigBetSizing() :  ConvertConfigBetSizing(oldFilter.BetSizing),
                BuildSecondDiagram = !oldFilter.BuildStatRules.DoNotBuildSecondDiagram
            };

            return filter;
        }

        public static HandOptionParameters ConvertHandOptionParameter(Old.HandOptionParameters oldPar)
        {
            // Matches by enum name, ignoring case. Enum.Parse throws ArgumentException when the
            // new enum has no member of that name.
            return (HandOptionParameters)Enum.Parse(typeof(HandOptionParameters), oldPar.ToString(), true);
        }

        public static Old.BuildStatRules ConvertBuildStatRules(Old.BuildStatRules oldRules)
        {
            // Serializes with the old protobuf model and deserializes as the same old type using
            // ProtoHelper's default model. The result is a separate Old.BuildStatRules instance,
            // not a new-model type.
            return ProtoHelper.Deserialize<Old.BuildStatRules>(ProtoHelper.SerializeToString(oldRules, Old.ProtobufOldModel.Model));
        }

        public static ConfigBetSizing ConvertConfigBetSizing(Old.ConfigBetSizing oldConfigBetSizing)
        {
            ConfigBetSizing configBetSizing = new ConfigBetSizing
            {
                DoNotCalculateBetSizingStats = oldConfigBetSizing.DoNotCalculateBetSizingStats,
                BetSizingOptions = oldConfigBetSizing.BetSizingOptions.Select(x => ProtoHelper.Deserialize<BetSizingOption>(ProtoHelper.SerializeToString(x, Old.ProtobufOldModel.Model))).ToList()

            };

            return configBetSizing;
        }

        public static ActionInFilter ConvertActionInFilter(Old.ActionInFilter oldAction)
        {
            // The old hero flag becomes IsPlayersAction. Pars starts empty and is filled below so
            // that each value passes through the sentinel mapping.
            ActionInFilter action = new ActionInFilter
            {
                Type = oldAction.Type,
                IsPlayersAction = oldAction.IsHerosAction,
                Pars = new Dictionary<ActionParameters, double>(),
                Positions = oldAction.Positions,
                StatRanges = oldAction.StatRanges.Select(ConvertFilterStatRange).ToList(),
                IsStatRangesAppliedToLeftVillains = oldAction.IsStatRangesAppliedToLeftVillains
            };

            foreach (var par in oldAction.Pars)
                action.Pars.Add(ConvertActionParameter(par.Key), (par.Value.IsAlmostEqual(-1, 0.000001) ? double.PositiveInfinity : par.Value));

            return action;
        }

        public static FilterStatRange ConvertFilterStatRange(Old.FilterStatRange oldFilterStatRange)
        {
            // Range goes through ConvertRange, so its open upper bound becomes +Infinity.
            return new FilterStatRange
            {
                FilterId = oldFilterStatRange.FilterId,
                Range = oldFilterStatRange.Range.ConvertRange(),
                MinOpportuniesCount = oldFilterStatRange.MinOpportuniesCount
            };
        }

        public static ActionParameters ConvertActionParameter(Old.ActionParameters par)
        {
            ActionParameters param;

            // A case-sensitive name match handles every parameter that kept its name. Only those
            // that failed fall through to the explicit renames below.
            if (Enum.TryParse(par.ToString(), out param))
                return param;

            switch (par)
            {
                case Old.ActionParameters.IsFirstOnStreet: return ActionParameters.IsFirstAction;
                case Old.ActionParameters.IsLastOnStreet: return ActionParameters.IsLastAction;
                case Old.ActionParameters.IsLastInRoundOnStreet: return ActionParameters.IsLastInRound;
                case Old.ActionParameters.IsFirstHerosActionOnStreet: return ActionParameters.IsFirstPlayerAction;
                case Old.ActionParameters.IsLastHerosActionOnStreet: return ActionParameters.IsLastPlayerAction;
                // Any other unmatched old parameter aborts conversion with
                // NotImplementedException.
                default: throw new NotImplementedException("Should convert " + par.ToString());
            }
        }

        public static StreetFilterOptions ConvertStreetFilterOptions(Old.StreetFilterOptions oldStreetOptions)
        {
            StreetFilterOptions streetOptions = new StreetFilterOptions
            {
                Street = oldStreetOptions.Street,
                StreetDetails = ConvertStreetDetails(oldStreetOptions.StreetDetails),
                ActionRows = new List<ActionRow>()
            };

            // Each old nested action list becomes one ActionRow, in the same order. Adding the row
            // before filling it is harmless because the list holds a reference to it.
            foreach (Common.NestedList<Old.ActionInFilter> oldActionList in oldStreetOptions.Actions)
            {
                ActionRow row = new ActionRow();
                streetOptions.ActionRows.Add(row);

                row.Actions = oldActionList.List.Select(ConvertActionInFilter).ToList();
            }

            return streetOptions;
        }

        public static StreetDetails ConvertStreetDetails(Old.StreetDetails oldStreetDetails)
        {
            // Null or default details convert to null, meaning no street details at all.
            if (oldStreetDetails == null || oldStreetDetails.IsDefault)
                return null;

            // The old flat left/right pairs are wrapped in Old.Range so they follow the same
            // upper-bound sentinel rule as other ranges.
            StreetDetails details = new StreetDetails
            {
                InitialPlayersCountRange = (new Old.Range(oldStreetDetails.PlayersLeft, oldStreetDetails.PlayersRight)).ConvertRange(),
                InitialPotRange = (new Old.Range(oldStreetDetails.InitialPotLeft, oldStreetDetails.InitialPotRight)).ConvertRange()
            };

            return details;
        }

        /// <summary> -1 and double.MaxValue will convert to double.PositiveInfinity </summary>
        public static ZenreVex.Common.Range ConvertRange(this Old.Range oldRange)
        {
            // Only Right is checked, with a 1e-6 tolerance, and Left is copied unchanged. So (2,
            // -1) becomes (2, ∞), while (1, 10) stays as it is.
            return new ZenreVex.Common.Range(oldRange.Left, (oldRange.Right.IsAlmostEqual(-1, 0.000001) || oldRange.Right.IsAlmostEqual(double.MaxValue, 0.000001) ? double.PositiveInfinity : oldRange.Right));
        }

        public static HandStrengthFilter ConvertHandStrengthFilter(Old.HandStrengthFilter oldHs)
        {
            // IsFullPreflopRange is true when every entry is true, which includes an empty range.
            // A blank SystemStr gives an empty card instead of a parse.
            HandStrengthFilter listCell = new HandStrengthFilter
            {
                PreflopRange = oldHs.PreflopRange,
                IsFullPreflopRange = oldHs.PreflopRange.All(x => x),
                Card = !string.IsNullOrWhiteSpace(oldHs.SystemStr) ? ConvertExpressionToCard(oldHs.SystemStr, oldHs.DicId_HandStrengthCell) : new HandStrengthCard()
            };

            // When the top card holds only one nested card, that inner card replaces it. For
            // example, an expression wrapped entirely in one group parses to a wrapper card around
            // a single card. Only one level is removed.
            if (listCell.Card != null && listCell.Card.Items.Count == 1 && listCell.Card.Items.First() is HandStrengthCard)
                listCell.Card = listCell.Card.Items[0] as HandStrengthCard;

            return listCell;
        }

        public static HandStrengthCard ConvertExpressionToCard(string expression, Dictionary<int, Old.HandStrengthFilterCell> dicCells)
        {
            // Spaces are removed first, so ids and operators are read as adjacent characters.
            // After AddScopesForOr every | sits between two parenthesized operands.
            expression = expression.Replace(" ", "");
            expression = AddScopesForOr(expression);

            var card = new HandStrengthCard();

            // Scan states: "(" takes a whole balanced group; &, ! and | each add an operator item;
            // any other character starts a numeric cell id looked up in dicCells. A missing id
            // throws KeyNotFoundException.
            for (int i = 0; i < expression.Length; i++)
            {
                var c = expression[i].ToString();

                if (c == "(")
                {
                    string cardInScopes = GetExpressionInScopes(expression, i);

                    // i is at "(". Adding the group length plus one puts i on the matching ")",
                    // and the loop increment then moves past it. For "(12)&3": the group is "12",
                    // i becomes 3, then 4, which is "&".
                    i += cardInScopes.Length + 1;

                    // A group containing | or & becomes a nested card through recursion. A group
                    // with only "!" and one cell is folded into a negated operator. Anything else
                    // is a single cell.
                    if (IsExpressionConvertableToCard(cardInScopes))
                        card.Items.Add(ConvertExpressionToCard(cardInScopes, dicCells));
                    else if (IsEpressionNotAndSingleCell(cardInScopes))
                    {
                        // The negation joins the preceding operator: And becomes AndNot and Or
                        // becomes OrNot. A preceding Not is removed, so the two negations cancel.
                        // With no preceding operator, a Not item is added. For example, "1&(!2)"
                        // gives cell 1, AndNot, cell 2.
                        if (card.Items.LastOrDefault() is HandStrengthCardOperator)
                        {
                            var previous = card.Items.Last().Cast<HandStrengthCardOperator>();

                            if (previous.Operator == HandStrengthOperators.And)
                                previous.Operator = HandStrengthOperators.AndNot;
                            else if (previous.Operator == HandStrengthOperators.Or)
                                previous.Operator = HandStrengthOperators.OrNot;
                            else if (previous.Operator == HandStrengthOperators.Not)
                                card.Items.Remove(previous);
                        }
                        else
                            card.Items.Add(new HandStrengthCardOperator() { Operator = HandStrengthOperators.Not });

                        // The cell id is read from the group with its "!" removed.
                        card.Items.Add(ConvertExpressionToCell(cardInScopes.Remove("!"), dicCells));
                    }
                    else
                        card.Items.Add(ConvertExpressionToCell(cardInScopes, dicCells));
                }
                else if (c == "&")
                    card.Items.Add(new HandStrengthCardOperator() { Operator = HandStrengthOperators.And });
                else if (c == "!")
                    card.Items.Add(new HandStrengthCardOperator() { Operator = HandStrengthOperators.Not });
                else if (c == "|")
                    card.Items.Add(new HandStrengthCardOperator() { Operator = HandStrengthOperators.Or });
                else
                {
                    int id = ReadInt(expression, i);

                    // Moves i by the digit count minus one, so the loop increment lands on the
                    // next character. For "12&3", i goes from 0 to 1 and then to 2, which is "&".
                    i += id.ToString().Length - 1;

                    card.Items.Add(ConvertHandStrengthCell(dicCells[id]));
                }
            }

            return card;
        }

        public static HandStrengthCardCell ConvertExpressionToCell(string expression, Dictionary<int, Old.HandStrengthFilterCell> dicCells)
        {
            // Uses the first run of digits in the expression as the cell id.
            return ConvertHandStrengthCell(dicCells[ReadInt(expression, 0)]);
        }

        /// <summary>
        /// Skips any non-digits before the first digit, collects consecutive digits and stops at
        /// the next non-digit. ReadInt("!(15&amp;2", 0) returns 15. With no digits, idString stays
        /// null and int.Parse throws ArgumentNullException. Too many digits throw
        /// OverflowException.
        /// </summary>
        public static int ReadInt(string systemStr, int index)
        {
            string intString = "0123456789";
            bool isInt = false;

            string idString = null;

            for (int i = index; i < systemStr.Length; i++)
            {
                if (intString.Contains(systemStr[i]))
                {
                    idString += systemStr[i];
                    isInt = true;
                }
                else if(isInt)
                    break;
            }

            return int.Parse(idString);
        }

        /// <summary>
        /// Returns the text between the "(" at openScopeIndex and its matching ")", excluding both.
        /// Nested pairs are tracked with a depth counter. For "(1&amp;(2|3))&amp;4" at index 0 it
        /// returns "1&amp;(2|3)". If there is no match it returns the rest of the string, or null
        /// when nothing follows.
        /// </summary>
        public static string GetExpressionInScopes(string systemStr, int openScopeIndex)
        {
            int opened = default(int);
            string expressionInScopes = default(string);
            for (int i = openScopeIndex + 1; i < systemStr.Length; i++)
            {
                if (systemStr[i] == '(')
                    opened++;
                else if (systemStr[i] == ')')
                {
                    if (opened == 0)
                        return expressionInScopes;

                    opened--;
                }

                expressionInScopes += systemStr[i];
            }

            return expressionInScopes;
        }

        /// <summary>
        /// For each |, adds ")" before it and "(" after it. It then scans right to close the right
        /// operand and left to open the left operand. "1|2" becomes "1)|(2", then "1)|(2)", then
        /// "(1)|(2)". found marks that a "(" (or ")" going left) was seen since the last closing
        /// one.
        /// </summary>
        public static string AddScopesForOr(string systemStr)
        {
            string d = systemStr;

            for (int bracketIndex = 0; bracketIndex < d.Length; bracketIndex++)
            {
                if (d[bracketIndex] != '|')
                    continue;

                d = d.Insert(bracketIndex + 1, "(");
                d = d.Insert(bracketIndex, ")");

                bool found = false;

                for (int i = bracketIndex + 2; i < d.Length; i++)
                {
                    if (d[i] == '(')
                        found = true;
                    else if (d[i] == ')')
                        if (d[i] == ')' && !found)
                        {
                            d = d.Insert(i, ")");
                            break;
                        }
                        else
                            found = false;

                    // Reaching the end of the string without a closing point closes the right
                    // operand there.
                    if (i == d.Length - 1)
                    {
                        d = d.Insert(i + 1, ")");
                        break;
                    }
                }

                found = false;

                for (int j = bracketIndex - 1; j >= 0; j--)
                {
                    if (d[j] == ')')
                        found = true;
                    else if (d[j] == '(')
                        if (d[j] == '(' && !found)
                        {
                            d = d.Insert(j, "(");
                            break;
                        }
                        else
                            found = false;

                    // Reaching the start without an opening point opens the left operand at index
                    // 0.
                    if (j == 0)
                    {
                        d = d.Insert(j, "(");
                        break;
                    }
                }

                // Two characters were inserted at or before the current |, so this skips past it
                // before the loop increment.
                bracketIndex += 2;
            }

            return d;
        }

        public static bool IsExpressionConvertableToCard(string expression)
        {
            // Any binary operator means the group has to become a nested card rather than a single
            // cell.
            return expression.Contains("|") || expression.Contains("&");
        }

        public static bool IsEpressionNotAndSingleCell(string expression)
        {
            // A group with "!" and no binary operator is treated as one negated cell.
            return !expression.Contains("|") && !expression.Contains("&") && expression.Contains("!");
        }

        public static HandStrengthCardCell ConvertHandStrengthCell(Old.HandStrengthFilterCell oldCell)
        {
            // Board masks are converted for all three streets.
            var newCell = new HandStrengthCardCell
            {
                FlopBoardMask = ConvertFlopBoard(oldCell.FlopBoardMask),
                TurnBoardMask = ConvertTurnBoard(oldCell.TurnBoardMask),
                RiverBoardMask = ConvertRiverBoard(oldCell.RiverBoardMask),
            };

            // The old single hand-value mask goes only to the street named by HandValueStreet. Any
            // other street value leaves every hand-value mask at its default.
            switch (oldCell.HandValueStreet)
            {
                case Streets.Flop: newCell.FlopHandValueMask = ConvertHandValues(oldCell.HandValueMask); break;
                case Streets.Turn: newCell.TurnHandValueMask = ConvertHandValues(oldCell.HandValueMask); break;
                case Streets.River: newCell.RiverHandValueMask = ConvertHandValues(oldCell.HandValueMask); break;
            }

            return newCell;
        }

        private static HandValues ConvertHandValues(Old.HandValues oldValues)
        {
            HandValues convertedValue = 0;

            // Each set flag is mapped by name. The combined TwoPairOrTrips expands to TwoPair,
            // Trips and Set, and any other unmatched flag throws.
            foreach (Old.HandValues handValue in oldValues.GetFlags())
            {
                HandValues newValue;
                if (Enum.TryParse(handValue.ToString(), out newValue))
                    convertedValue |= newValue;
                else if(handValue == Old.HandValues.TwoPairOrTrips)
                {
                    convertedValue |= HandValues.TwoPair;
                    convertedValue |= HandValues.Trips;
                    convertedValue |= HandValues.Set;
                }
                else
                    throw new NotImplementedException("Should convert " + handValue);
            }

            return convertedValue;
        }

        private static FlopBoard ConvertFlopBoard(Old.FlopBoard oldBoard)
        {
            FlopBoard convertedValue = 0;

            // Same-named flags map directly. Old grouped high-card flags expand into one flag per
            // rank, so HighCardT8 becomes the T, 9 and 8 flags.
            foreach (Old.FlopBoard flopBoard in oldBoard.GetFlags())
            {
                FlopBoard newValue;
                if (Enum.TryParse(flopBoard.ToString(), out newValue))
                    convertedValue |= newValue;
                else if (flopBoard == Old.FlopBoard.HighCardT8)
                {
                    convertedValue |= FlopBoard.FlopHighCard_T;
                    convertedValue |= FlopBoard.FlopHighCard_9;
                    convertedValue |= FlopBoard.FlopHighCard_8;
                }
                else if (flopBoard == Old.FlopBoard.HighCardQJ)
                {
                    convertedValue |= FlopBoard.FlopHighCard_Q;
                    convertedValue |= FlopBoard.FlopHighCard_J;
                }
                else if (flopBoard == Old.FlopBoard.HighCard98)
                {
                    convertedValue |= FlopBoard.FlopHighCard_9;
                    convertedValue |= FlopBoard.FlopHighCard_8;
                }
                else if (flopBoard == Old.FlopBoard.SecondCardT8)
                {
                    convertedValue |= FlopBoard.FlopSecondCard_T;
                    convertedValue |= FlopBoard.FlopSecondCard_9;
                    convertedValue |= FlopBoard.FlopSecondCard_8;
                }
                else if (flopBoard == Old.FlopBoard.SecondCardQJ)
                {
                    convertedValue |= FlopBoard.FlopSecondCard_Q;
                    convertedValue |= FlopBoard.FlopSecondCard_J;
                }
                else if (flopBoard == Old.FlopBoard.SecondCard98)
                {
                    convertedValue |= FlopBoard.FlopSecondCard_9;
                    convertedValue |= FlopBoard.FlopSecondCard_8;
                }
                else if (flopBoard == Old.FlopBoard.ThirdCardT8)
                {
                    convertedValue |= FlopBoard.FlopThirdCard_9;
                    convertedValue |= FlopBoard.FlopThirdCard_8;
                    convertedValue |= FlopBoard.FlopThirdCard_T;
                }
                else if (flopBoard == Old.FlopBoard.ThirdCardQJ)
                {
                    convertedValue |= FlopBoard.FlopThirdCard_Q;
                    convertedValue |= FlopBoard.FlopThirdCard_J;
                }
                else
                    throw new NotImplementedException("Should convert " + flopBoard);
            }

            return convertedValue;
        }

        private static TurnBoard ConvertTurnBoard(Old.TurnBoard oldBoard)
        {
            TurnBoard convertedValue = 0;

            // The name match handles unchanged flags. KJ expands to K, Q and J broadway flags, and
            // TLower to T, 9, 8 and the below-T flag. A, when its name does not match, becomes
            // Broadway_A.
            foreach (Old.TurnBoard turnBoard in oldBoard.GetFlags())
            {
                TurnBoard newValue;
                if (Enum.TryParse(turnBoard.ToString(), out newValue))
                    convertedValue |= newValue;
                else if (turnBoard == Old.TurnBoard.KJ)
                {
                    convertedValue |= TurnBoard.Broadway_K;
                    convertedValue |= TurnBoard.Broadway_Q;
                    convertedValue |= TurnBoard.Broadway_J;
                }
                else if (turnBoard == Old.TurnBoard.TLower)
                {
                    convertedValue |= TurnBoard.Low_T;
                    convertedValue |= TurnBoard.Low_9;
                    convertedValue |= TurnBoard.Low_8;
                    convertedValue |= TurnBoard.Low_Smaller_T;
                }
                else if(turnBoard == Old.TurnBoard.A)
                    convertedValue |= TurnBoard.Broadway_A;
                else
                    throw new NotImplementedException("Should convert " + turnBoard);
            }

            return convertedValue;
        }

        private static RiverBoard ConvertRiverBoard(Old.RiverBoard oldBoard)
        {
            RiverBoard convertedValue = 0;

            // Uses the same mapping as the turn board conversion, applied to river flags.
            // Unmatched flags throw NotImplementedException.
            foreach (Old.RiverBoard riverBoard in oldBoard.GetFlags())
            {
                RiverBoard newValue;
                if (Enum.TryParse(riverBoard.ToString(), out newValue))
                    convertedValue |= newValue;
                else if (riverBoard == Old.RiverBoard.KJ)
                {
                    convertedValue |= RiverBoard.Broadway_K;
                    convertedValue |= RiverBoard.Broadway_Q;
                    convertedValue |= RiverBoard.Broadway_J;
                }
                else if (riverBoard == Old.RiverBoard.TLower)
                {
                    convertedValue |= RiverBoard.Low_T;
                    convertedValue |= RiverBoard.Low_9;
                    convertedValue |= RiverBoard.Low_8;
                    convertedValue |= RiverBoard.Low_Smaller_T;
                }
                else if (riverBoard == Old.RiverBoard.A)
                    convertedValue |= RiverBoard.Broadway_A;
                else
                    throw new NotImplementedException("Should convert " + riverBoard);
            }

            return convertedValue;
        }
    }
}
