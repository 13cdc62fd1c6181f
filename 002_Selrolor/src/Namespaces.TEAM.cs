// Namespaces that the team and upgrade files import and that hold nothing of theirs.
namespace Selrolor.TdF.Logging { }
namespace Selrolor.Resources { }
namespace Payment { }
namespace Selrolor.Belvinia.Request.BestHttp { }
namespace FenvaLin.Core { }
namespace Selrolor.Authentication.Entities { }
namespace TdF.Data { }
namespace Selrolor.Belvinia.Omikron { }
namespace Selrolor.Belvinia.Authentication { }
namespace YourCommonTools { }
namespace CartoonFX { }
namespace Newtonsoft.Json { }
