// Namespaces that the game's files import but take nothing from.
namespace EllaBex.i18n { }
namespace ZenneNia.Modding { }
namespace ZenneNia.UserProfile { }
namespace obdeLin.UI { }
namespace iHorse { }
namespace GalviRen { }
namespace Jasper.Application { }
namespace UnityEngine.UI { }
