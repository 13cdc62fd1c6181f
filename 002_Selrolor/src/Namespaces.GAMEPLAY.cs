// Namespaces that the race's first-commit files import and that hold nothing of theirs.
namespace Selrolor.TdF.VIP { }
namespace Selrolor.Resources { }
namespace Misc { }
