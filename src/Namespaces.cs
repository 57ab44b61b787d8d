// Namespaces that the game's files import with `using` and that hold nothing the game calls:
// each needs one type to exist. NetworkAsync.Internal is where PanelPlayer.cs reaches the
// global UtcToTime and ServerTimer.

namespace FileData { static class Marker { } }
namespace Modifiers { static class Marker { } }
namespace NetworkAsync.Auth { static class Marker { } }
namespace NetworkAsync.Base { static class Marker { } }
namespace NetworkAsync.GGBase { static class Marker { } }
namespace NetworkAsync.Login { static class Marker { } }
namespace NetworkAsync.Server { static class Marker { } }
namespace SaveOptions { static class Marker { } }
namespace Translation { static class Marker { } }
namespace TransparentMaterial { static class Marker { } }
namespace UI { static class Marker { } }
namespace UI.MainWindows.Ui_Game { static class Marker { } }

namespace NetworkAsync.Internal
{
	public class UtcToTime : global::UtcToTime { }
	public class ServerTimer : global::ServerTimer { }
}
