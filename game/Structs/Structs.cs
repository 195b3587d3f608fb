/// <summary>
/// Enums shared by the game's scripts.
/// </summary>
namespace Structs
{
	public enum GameState { SplashMenu, MainMenu, Play, Pause, Dialogue, RadialMenu, DebugLevelSelection }

	public enum GemType { Empty, RC, Explosive }

	public enum DirectionX { Left, Right }

	public enum DirectionY { Up, Down }

	/// <summary>
	/// Indexes CameraManager's four zoom slots; a lower value wins.
	/// </summary>
	public enum ZoomPriority { Cutscene, Puzzle, Gameplay, NoPriority }

	/// <summary>
	/// Indexes CameraManager's four focus slots; a lower value wins.
	/// </summary>
	public enum FocusPriority { Cutscene, Puzzle, Gameplay, NoPriority }

	public enum Animator { Spine, TK2D }
}
