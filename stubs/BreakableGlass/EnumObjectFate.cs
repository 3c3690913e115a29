// Stand-in for the breakable-glass asset's EnumObjectFate: what becomes of a broken object once its animation is done.
public enum EnumObjectFate
{
	DestroyWhenDone,
	ResetAndHide,
	DoNothing
}
