// The old SDK's namespaces, still imported by files that use nothing of them.
namespace Belvinia.Entities {}
namespace Belvinia.Services {}
