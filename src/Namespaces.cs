// Namespaces that files import without taking anything from them; declared so the imports resolve.
namespace Async { }
namespace BomberMan { }
namespace CommonSIP { }
namespace DataBuilder { }
