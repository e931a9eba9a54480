// Stands in for UnityEngine.GUIText: a text holder nothing draws.
namespace UnityEngine
{
	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
	}
}
