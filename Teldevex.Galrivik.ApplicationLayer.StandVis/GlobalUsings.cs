// LocalizationHelper is used without its namespace, and the table names the domain layer's Forest
// namespace by its last part.
global using MultiLang;
global using Forest = Teldevex.Galrivik.DomainLayer.Forest;

// Namespaces that the commands and the diagram import but use nothing of.
namespace Teldevex.Galrivik.BaseLayer.Localizations { }
namespace Teldevex.Galrivik.DomainLayer.Localizations { }
namespace Teldevex.Galrivik.BaseLayer.Modules { }
namespace Teldevex.Galrivik.BaseLayer.PropertyGridElements { }
