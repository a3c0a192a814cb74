namespace Async { }
namespace BomberMan { }
namespace CommonSIP { }
namespace DataBuilder { }
