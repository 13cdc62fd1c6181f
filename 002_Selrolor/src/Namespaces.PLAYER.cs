// Namespaces that the player's first-commit files import and that hold nothing of theirs.
namespace Tutorial { }
namespace TdF.FileManagement { }
namespace TdF.ResourcesManagement.Loading { }
