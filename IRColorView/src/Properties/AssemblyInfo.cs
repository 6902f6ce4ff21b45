using System.Windows;

// Generic.xaml in this assembly holds the control's default template.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
