namespace UIWidgetsSamples
{
	/// <summary>
	/// Who a chat line comes from: the local player, another player, or the game itself.
	/// </summary>
	public enum ChatLineType
	{
		Local,
		External,
		Information
	}
}
