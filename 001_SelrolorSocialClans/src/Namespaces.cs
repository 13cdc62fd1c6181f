// Namespaces that the clans' files import and that hold nothing that they use.
namespace Selrolor.Core {}
namespace Selrolor.Resources {}
namespace Selrolor.Belvinia.Util {}
