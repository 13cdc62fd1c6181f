// Namespaces that the events' first-commit files import and that hold nothing of theirs.
namespace TdF.Gameplay { }
namespace TdF.Resources.Loading { }
