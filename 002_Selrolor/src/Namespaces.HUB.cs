// Namespaces that the menus' first-commit files import and that hold nothing of theirs.
namespace TdF.Dialog { }
namespace TdF.Resources { }
namespace Selrolor.TrackingSystem { }
