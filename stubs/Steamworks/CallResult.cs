// Stand-in for Steamworks.NET's CallResult<T>: hands the result of one asynchronous Steam call to its delegate when SteamAPI.RunCallbacks runs.
namespace Steamworks
{
	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		private APIDispatchDelegate func;
		private SteamAPICall_t call = SteamAPICall_t.Invalid;

		public CallResult(APIDispatchDelegate func = null)
		{
			this.func = func;
		}

		public static CallResult<T> Create(APIDispatchDelegate func = null)
		{
			return new CallResult<T>(func);
		}

		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
		{
			if (func != null) {
				this.func = func;
			}
			Cancel();
			call = hAPICall;
			SteamAPI.Wait(hAPICall, result => {
				call = SteamAPICall_t.Invalid;
				if (this.func != null) {
					// The stub always reports no IO failure, unlike Steam, where a failed call
					// sets bIOFailure.
					this.func((T)result, false);
				}
			});
		}

		public bool IsActive()
		{
			return call.m_SteamAPICall != 0;
		}

		public void Cancel()
		{
			if (IsActive()) {
				SteamAPI.StopWaiting(call);
				call = SteamAPICall_t.Invalid;
			}
		}
	}
}
