/*
 * Builds a pack folder from the user's custom filters, expression stats, HUD profiles and popup
 * profiles, stamping each item with a pack id and name and writing it in locked form. LockConfig
 * wipes and recreates a folder named after the pack under the working directory, then runs four
 * passes in a fixed order. Each pass scans one type's absolute data directory recursively, loads
 * every file, and skips items that are null, base, already locked or have a repeated id. Filters
 * and expression stats are always written encrypted through GetEncryptedFileName, while HUD and
 * popup profiles are encrypted only when RemoveIfNotPurchased is set and otherwise saved normally.
 */
using Common;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Model;
using System;
using System.IO;
using ClientServerCommon;
using System.Linq;
using System.Collections.Generic;

namespace LockConfig
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
    }
    /// <summary>
    /// Counts of items written to the pack by one LockConfig call, one per type; items skipped as
    /// null, base, already locked or duplicate are not counted.
    /// </summary>
    public class LockConfigResult
    {
        public int FiltersLocked;
        public int PopupProfilesLocked;
        public int HudProfilesLocked;
        public int ExpressionStatsLocked;
    }
    /// <summary>
    /// Settings for one LockConfig call; PackId and PackName are copied onto every written item and
    /// also form the output folder name.
    /// </summary>
    public class LockConfigOptions
    {
        public string PackId;
        public string PackName;
        /// <summary>
        /// When null, the hand option is left as loaded; when set, it is written into every locked
        /// filter's HandOptions, and only filters receive it.
        /// </summary>
        public double? MaxBb;
        public double? MaxBuyIn;
        public bool HideHudsPopupsInEditor;
        public bool HideFiltersInEditor;
        /// <summary>
        /// Expression stats share the filter flag, so there is no separate option for them.
        /// </summary>
        public bool HideExpressionStatsInEditor => HideFiltersInEditor;
        /// <summary>
        /// Applies only to HUD and popup profiles, and only when HideHudsPopupsInEditor is false,
        /// because that flag is checked first.
        /// </summary>
        public bool HideDisplayOptionsInHudEditor;
        public bool HideAutoDescriptions;
        /// <summary>
        /// Also decides the output format for HUD and popup profiles: encrypted with the locked
        /// extension when true, a normal save when false.
        /// </summary>
        public bool RemoveIfNotPurchased;
    }
    public class LockConfigHelper
    {
        public static LockConfigResult LockConfig(LockConfigOptions options)
        {
            // For PackName "Pro" and PackId "12" this gives the current directory followed by
            // \Pro[12].
            string targetPath = $"{Environment.CurrentDirectory}\\{options.PackName}[{options.PackId}]";

            // Deleting first means each run starts from an empty pack folder, so files left by an
            // earlier run with the same name and id are not mixed in.
            DirectoryHelper.DeleteIfExists(targetPath);

            string filtersDir = $"{targetPath}{PathsProvider.GetRelativeDir<Filter>()}";

            DirectoryHelper.CreateIfNotExists(filtersDir);

            // Called once, before any of the proto loads and serializations below.
            ModelModule.LoadProtoMetadata();

            int filtersLocked = 0;
            // Guards against two files carrying the same filter Id: the first one enumerated is
            // written and later ones are skipped, so filtersLocked always equals the set's size.
            var filtersHashset = new HashSet<int>();

            var filters = Directory.GetFiles(PathsProvider.GetAbsoluteDir<Filter>(), "*" + PathsProvider.GetExtension<Filter>(), SearchOption.AllDirectories);

            if (filters.Length > 0)
            {
                foreach (var file in filters)
                {
                    var filter = new SaveLoadObjectProto().LoadObject<Filter>(file);

                    if (filter != null && !filter.IsBase && !filter.IsLocked && !filtersHashset.Contains(filter.Id))
                    {
                        filter.PackId = options.PackId;
                        filter.PackName = options.PackName;

                        if (options.HideFiltersInEditor)
                            filter.IsHiddenInEditor = true;

                        if (options.HideAutoDescriptions)
                            filter.IsAutoDescriptionHidden = true;

                        if (options.MaxBb.HasValue)
                        {
                            filter.HandOptions[HandOptionParameters.MaxBB] = options.MaxBb.Value;
                        }
                        if (options.MaxBuyIn.HasValue)
                        {
                            filter.HandOptions[HandOptionParameters.MaxBuyIn] = options.MaxBuyIn.Value;
                        }

                        // Mirrors the file's path below the filter data directory into filtersDir
                        // and swaps in the locked extension.
                        var outputFileFilterName = GetEncryptedFileName<Filter>(file, filtersDir);

                        // Needed because the source tree can have subfolders, and only the top
                        // filters folder was created above.
                        DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(outputFileFilterName));

                        // The filter is serialized, then encrypted with the pack key and IV, so
                        // only the encrypted bytes reach the output file.
                        File.WriteAllBytes(outputFileFilterName, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(filter), PacksProvider.Key, PacksProvider.IV));

                        filtersHashset.Add(filter.Id);

                        filtersLocked++;
                    }
                }
            }

            var expressionStatsDir = $"{targetPath}{PathsProvider.GetRelativeDir<ExpressionStat>()}";

            var expressionStats = Directory.GetFiles(PathsProvider.GetAbsoluteDir<ExpressionStat>(), "*" + PathsProvider.GetExtension<ExpressionStat>(), SearchOption.AllDirectories);

            // Plays the same dedup role as the hash sets; each id is added once per written file,
            // so its Count is the number of locked stats reported at the end.
            var expressionStatsHashset = new List<int>();

            if (expressionStats.Length > 0)
            {
                foreach (var file in expressionStats)
                {
                    var es = new SaveLoadObjectProto().LoadObject<ExpressionStat>(file);

                    if (es != null && !es.IsBase && !es.IsLocked && !expressionStatsHashset.Contains(es.Id))
                    {
                        es.PackId = options.PackId;
                        es.PackName = options.PackName;

                        if (options.HideExpressionStatsInEditor)
                            es.IsHiddenInEditor = true;

                        var outputFileEsName = GetEncryptedFileName<ExpressionStat>(file, expressionStatsDir);

                        DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(outputFileEsName));

                        File.WriteAllBytes(outputFileEsName, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(es), PacksProvider.Key, PacksProvider.IV));

                        expressionStatsHashset.Add(es.Id);
                    }
                }
            }

            var outputHudDir = $"{targetPath}{PathsProvider.GetRelativeDir<HudProfile>()}";
            var hudsHashset = new HashSet<int>();

            var huds = Directory.GetFiles(PathsProvider.GetAbsoluteDir<HudProfile>(), "*" + PathsProvider.GetExtension<HudProfile>(), SearchOption.AllDirectories);
            
            int hudsLocked = 0;
            if (huds.Length > 0)
            {
                foreach (var file in huds)
                {
                    var hud = new SaveLoadObjectProto().LoadObject<HudProfile>(file);
                    if (hud != null && !hud.IsBase && !hud.IsLocked && !hudsHashset.Contains(hud.Id))
                    {
                        hud.PackId = options.PackId;
                        hud.PackName = options.PackName;

                        // Hiding the whole profile wins; display options are hidden on every popup
                        // cell and stat page item only when the profile itself stays visible.
                        if (options.HideHudsPopupsInEditor)
                            hud.IsHiddenInEditor = true;
                        else if (options.HideDisplayOptionsInHudEditor)
                        {
                            hud.Popup.GetAllCells().ForEach(x => x.IsDisplayOptionsHidden = true);
                            hud.Popup.GetAllStatPageItems().ForEach(x => x.IsDisplayOptionsHidden = true);
                        }

                        // Keeps the subfolder layout: the absolute HUD directory prefix is cut off
                        // and the remainder appended to the output dir, so a file at sub\x below
                        // the HUD directory lands at sub\x below the pack's HUD directory.
                        var outputFileHudName = outputHudDir + file.Substring(PathsProvider.GetAbsoluteDir<HudProfile>().Length);

                        DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(outputFileHudName));

                        // Only this branch marks the profile, encrypts it and switches to the
                        // locked extension; otherwise it is saved through SaveObject under its
                        // original extension, still carrying the pack id and name.
                        if (options.RemoveIfNotPurchased)
                        {
                            hud.ShouldBeRemovedIfNotPurchased = true;
                            outputFileHudName = outputFileHudName.Replace(PathsProvider.GetExtension<HudProfile>(), PathsProvider.GetExtensionLocked<HudProfile>());
                            File.WriteAllBytes(outputFileHudName, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(hud), PacksProvider.Key, PacksProvider.IV));
                        }
                        else
                        {
                            new SaveLoadObjectProto().SaveObject(outputFileHudName, hud);
                        }

                        hudsHashset.Add(hud.Id);
                        // Counted whichever of the two formats was written.
                        hudsLocked++;
                    }
                }
            }

            var popupsHashset = new HashSet<int>();

            int popupsLocked = 0;
            var outputPopupDir = $"{targetPath}{PathsProvider.GetRelativeDir<PopupProfile>()}";
            var popups = Directory.GetFiles(PathsProvider.GetAbsoluteDir<PopupProfile>(), "*" + PathsProvider.GetExtension<PopupProfile>(), SearchOption.AllDirectories);
            if (popups.Length > 0)
            {
                foreach (var file in popups)
                {
                    var popup = new SaveLoadObjectProto().LoadObject<PopupProfile>(file);
                    // Same rules as the HUD pass, applied to popup profiles and their own data and
                    // output directories.
                    if (popup != null && !popup.IsBase && !popup.IsLocked && !popupsHashset.Contains(popup.Id))
                    {
                        popup.PackId = options.PackId;
                        popup.PackName = options.PackName;

                        if (options.HideHudsPopupsInEditor)
                            popup.IsHiddenInEditor = true;
                        else if (options.HideDisplayOptionsInHudEditor)
                        {
                            popup.Popup.GetAllCells().ForEach(x => x.IsDisplayOptionsHidden = true);
                            popup.Popup.GetAllStatPageItems().ForEach(x => x.IsDisplayOptionsHidden = true);
                        }

                        var outputFilePopupName = outputPopupDir + file.Substring(PathsProvider.GetAbsoluteDir<PopupProfile>().Length);

                        DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(outputFilePopupName));

                        if (options.RemoveIfNotPurchased)
                        {
                            popup.ShouldBeRemovedIfNotPurchased = true;
                            outputFilePopupName = outputFilePopupName.Replace(PathsProvider.GetExtension<PopupProfile>(), PathsProvider.GetExtensionLocked<PopupProfile>());
                            
                            File.WriteAllBytes(outputFilePopupName, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(popup), PacksProvider.Key, PacksProvider.IV));
                        }
                        else
                        {
                            new SaveLoadObjectProto().SaveObject(outputFilePopupName, popup);
                        }

                        popupsHashset.Add(popup.Id);
                        popupsLocked++;
                    }
                }
            }

            // Expression stats have no running counter, so the list's count is used.
            return new LockConfigResult()
            {
                FiltersLocked = filtersLocked,
                HudProfilesLocked = hudsLocked,
                PopupProfilesLocked = popupsLocked,
                ExpressionStatsLocked = expressionStatsHashset.Count
            };
        }

        /// <summary>
        /// Maps a source file under T's absolute data directory to the same relative path under
        /// outputDir with T's locked extension; the source path must start with that directory,
        /// because that many characters are cut off as a prefix.
        /// </summary>
        public static string GetEncryptedFileName<T>(string initialFileName, string outputDir) where T : MultiEntity
        {
            return (outputDir + initialFileName.Substring(PathsProvider.GetAbsoluteDir<T>().Length))
                .Replace(PathsProvider.GetExtension<T>(), PathsProvider.GetExtensionLocked<T>());
        }
    }
}
