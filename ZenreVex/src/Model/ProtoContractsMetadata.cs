using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ProtoBuf;
using ProtoBuf.Meta;

namespace ZenreVex.Model
{
    /// <summary>
    /// protobuf-net's own discovery of a contract reads every method of the class, so a stored
    /// class that describes itself with WPF types (Run, TextBlock, alignments) fails to load where
    /// WPF is absent (Mono). Add registers such [ProtoContract] classes of an assembly (and the
    /// closed generic [ProtoInclude] targets) from their attributes alone: [ProtoMember] (tag,
    /// IsRequired, OverwriteList, DataFormat), [ProtoInclude], SkipConstructor. Where WPF is
    /// present no class needs it and the model is left as it is. Must run before the first
    /// (de)serialization of those classes.
    /// </summary>
    public static class ProtoContractsMetadata
    {
        private static readonly object Sync = new object();

        public static void Add(Assembly assembly)
        {
            lock (Sync)
            {
                var model = RuntimeTypeModel.Default;
                var known = new HashSet<Type>(model.GetTypes().Cast<MetaType>().Select(x => x.Type));
                var types = GetTypes(assembly).Where(x => x.IsClass && !x.ContainsGenericParameters && x.IsDefined(typeof(ProtoContractAttribute), false)).ToList();
                // Closed generic subtypes (StatCellContent<Filter>) are reached only through [ProtoInclude].
                for (int i = 0; i < types.Count; i++)
                    types.AddRange(types[i].GetCustomAttributes<ProtoIncludeAttribute>().Select(x => x.KnownType).Where(x => !types.Contains(x)).ToList());
                types = types.Where(x => !known.Contains(x) && !IsDiscoverable(x)).ToList();
                foreach (var type in types)
                    model.Add(type, false);
                foreach (var type in types)
                {
                    var meta = model[type];
                    if (type.GetCustomAttribute<ProtoContractAttribute>()?.SkipConstructor == true)
                        meta.UseConstructor = false;
                    foreach (var include in type.GetCustomAttributes<ProtoIncludeAttribute>())
                        meta.AddSubType(include.Tag, include.KnownType);
                    const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
                    foreach (var member in type.GetFields(flags).Cast<MemberInfo>().Concat(type.GetProperties(flags)))
                    {
                        var attribute = member.GetCustomAttribute<ProtoMemberAttribute>();
                        if (attribute == null)
                            continue;
                        var field = meta.AddField(attribute.Tag, member.Name);
                        field.IsRequired = attribute.IsRequired;
                        field.OverwriteList = attribute.OverwriteList;
                        field.DataFormat = attribute.DataFormat;
                    }
                }
            }
        }

        /// <summary>Every method of the class loads, as protobuf-net's discovery needs.</summary>
        private static bool IsDiscoverable(Type type)
        {
            try
            {
                foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static))
                {
                    if (method.DeclaringType == null || method.ReturnType == null)
                        return false;
                }
                return true;
            }
            catch (Exception e) when (e is TypeLoadException || e is System.IO.FileNotFoundException)
            {
                return false;
            }
        }

        private static IEnumerable<Type> GetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(x => x != null);
            }
        }
    }
}
