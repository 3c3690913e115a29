// Stand-in for UFPS's vp_FPPlayerDamageHandler: the first-person kind of vp_PlayerDamageHandler.
public class vp_FPPlayerDamageHandler : vp_PlayerDamageHandler
{
}
