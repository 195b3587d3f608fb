// Stand-in for Unity UI's Text, the namespace UnityEngine.UI's label: it only holds its text.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text { get; set; }
	}
}
