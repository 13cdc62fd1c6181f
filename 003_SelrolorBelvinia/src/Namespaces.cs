// Namespaces that the SDK's files import and that hold nothing that they use.
namespace Selrolor.Belvinia.Common {}
namespace Selrolor.Belvinia.Common.Exceptions {}
namespace Selrolor.Belvinia.Protocol.Requests {}
namespace Selrolor.Belvinia.Networking {}
namespace Selrolor.Belvinia.Entities.Game {}
