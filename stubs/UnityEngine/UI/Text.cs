// Stand-in for Unity's UI Text: holds its string and style; its generator lays the string out in lines.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField]
		string m_Text = "";

		public FontStyle fontStyle = FontStyle.Normal;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		public TextGenerator cachedTextGenerator
		{
			get
			{
				TextGenerator generator = new TextGenerator();
				generator.Populate(m_Text);
				return generator;
			}
		}
	}
}
