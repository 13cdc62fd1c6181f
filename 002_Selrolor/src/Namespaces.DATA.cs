namespace TdF.Events { }
namespace TdF.DataManagement { }
namespace TdF.UI { }
