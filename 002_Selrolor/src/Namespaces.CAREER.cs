// Namespaces that the career's first-commit files import and that hold nothing of theirs.
namespace TDFProtocol { }
namespace Stores { }
namespace Stores.Purchase { }
