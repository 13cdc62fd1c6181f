// Namespaces that the boot's first-commit files import and that hold nothing of theirs.
namespace FenvaLin.Messaging.Command
{
}
