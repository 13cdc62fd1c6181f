// Namespaces that the clan market's first-commit files import and that hold nothing of theirs.
namespace TdF.Managers { }
namespace TdF.Stats.Structs { }
