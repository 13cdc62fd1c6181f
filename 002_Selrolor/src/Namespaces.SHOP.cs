// Namespaces that the shop's first-commit files import and that hold nothing of theirs.
namespace InGameTutorial { }
namespace Strings { }
namespace TdF.Store { }
namespace TdF.Tutorials { }
namespace TdF.Notifications { }
namespace TdF.Resources.Star { }
namespace TdF.RequestData { }
namespace Selrolor.Resources { }
namespace Selrolor.WebTools { }
// Plugins' namespaces that these files import and never call.
namespace UniRx { }
namespace GameAnalyticsSDK.Net { }
