// Stand-in for two third-party namespaces that game files only import (Gpm.Ui, Stores) and use nothing from.
namespace Gpm.Ui { }

namespace Stores { }
