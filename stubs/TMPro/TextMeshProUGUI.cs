// Stand-in for TextMesh Pro's UI label (TMPro): holds its text and colour; nothing is drawn.
using System.Globalization;
using UnityEngine;

namespace TMPro
{
	public class TextMeshProUGUI : Behaviour
	{
		public string text = "";
		public Color color = Color.white;

		/// <summary>Writes the number in place of {0}.</summary>
		public void SetText(string format, float arg0) => text = format.Replace("{0}", arg0.ToString(CultureInfo.InvariantCulture));
	}
}
