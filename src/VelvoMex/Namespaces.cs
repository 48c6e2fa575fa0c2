// Namespaces of the VelvoMex framework and of JUtils that game files import but use nothing from.
namespace VelvoMex.Singleton { }

namespace VelvoMex.UGUI { }

namespace VelvoMex.Networking { }

namespace JUtils { }
