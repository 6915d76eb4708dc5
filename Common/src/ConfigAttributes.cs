using System;

namespace Common
{
    /// <summary>
    /// The view model type that edits the marked model.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewModelAttribute : Attribute
    {
        public ViewModelAttribute(Type viewModelType)
        {
            ViewModelType = viewModelType;
        }

        public Type ViewModelType { get; }
    }

    /// <summary>
    /// Marks a settings class that the settings window shows as a page.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigAttribute : Attribute
    {
    }

    /// <summary>
    /// The settings page is built from the view model's properties; the class has no view of its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AutoViewAttribute : Attribute
    {
    }
}
