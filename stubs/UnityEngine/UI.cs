// Stand-in for Unity UI's Text, the namespace UnityEngine.UI's label.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
	}
}
