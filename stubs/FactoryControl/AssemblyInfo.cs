// Stand-in for the control vendor's FactoryControl library, which can't be had here.
using System.Windows;
using System.Windows.Markup;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: XmlnsDefinition("http://oschina.net/FactoryID.Control", "FactoryControl")]
