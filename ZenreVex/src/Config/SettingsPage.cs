using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// One page of the settings window: a view model over a settings singleton; Save writes the
    /// view model into the singleton and saves it (its file, then SingletonChanged). A page without
    /// settings of its own (maintenance) has nothing to save.
    /// </summary>
    public class SettingsPage
    {
        private readonly Action save;

        public SettingsPage(string title, object viewModel, Action save)
        {
            Title = title;
            ViewModel = viewModel;
            this.save = save;
        }

        public string Title { get; }

        public object ViewModel { get; }

        public bool CanSave => save != null;

        public void Save()
        {
            save?.Invoke();
        }

        public static SettingsPage Create<T>(string title, T model, ViewModelBase<T> viewModel) where T : SingleFileObject<T>
        {
            return new SettingsPage(title, viewModel, () => viewModel.GetModel(model).Save());
        }

        /// <summary>
        /// The pages of the settings classes marked [Config]: the view model named by their
        /// [ViewModel] built on the singleton (static I) with (model, setModel: true, parent: null).
        /// </summary>
        public static List<SettingsPage> FromConfigAttributes(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(x => x != null).ToArray();
            }

            return types.Where(x => x.IsDefined(typeof(ConfigAttribute), false) && x.IsDefined(typeof(ViewModelAttribute), false))
                .OrderBy(x => x.Name).Select(FromConfigType).ToList();
        }

        public static SettingsPage FromConfigType(Type type)
        {
            object model = type.GetProperty("I", BindingFlags.Public | BindingFlags.Static).GetValue(null);
            Type viewModelType = type.GetCustomAttribute<ViewModelAttribute>().ViewModelType;
            object viewModel = Activator.CreateInstance(viewModelType, model, true, null);
            return new SettingsPage(
                Regex.Replace(type.Name.Substring(type.Name.StartsWith("Config") ? "Config".Length : 0), "(?<=[a-z])(?=[A-Z])", " "),
                viewModel,
                () =>
                {
                    viewModelType.GetMethod("GetModel", new[] { type }).Invoke(viewModel, new[] { model });
                    type.GetMethod("Save", Type.EmptyTypes).Invoke(model, null);
                });
        }
    }
}
