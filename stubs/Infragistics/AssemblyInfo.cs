// Stands in for the assembly attributes of the Infragistics NetAdvantage WPF DataPresenter and
// Editors assemblies: the XAML namespaces they publish and where their default looks live.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://infragistics.com/DataPresenter", "Infragistics.Windows.DataPresenter")]
[assembly: XmlnsDefinition("http://infragistics.com/Editors", "Infragistics.Windows.Editors")]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
