/*
 * Names the help topics, from how to play to progress.
 */
namespace meldenex.ui
{
	public enum HelpType
	{
		HowToPlay,
		Hints,
		MainScreen,
		Create,
		Extractor,
		Factory,
		Transportation,
		Cities,
		Warehouse,
		Progress
	}
}
