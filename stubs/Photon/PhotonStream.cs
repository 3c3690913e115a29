// Stand-in for PUN's PhotonStream: the ordered values OnPhotonSerializeView writes and reads.
using System.Collections.Generic;

public class PhotonStream
{
	private readonly bool writing;
	private readonly List<object> data;
	private int readIndex;

	public PhotonStream(bool write, object[] incomingData)
	{
		writing = write;
		data = incomingData == null ? new List<object>() : new List<object>(incomingData);
	}

	public bool isWriting
	{
		get { return writing; }
	}

	public bool isReading
	{
		get { return !writing; }
	}

	public void SendNext(object obj)
	{
		if (writing) {
			data.Add(obj);
		}
	}

	public object ReceiveNext()
	{
		// Reading past the end gives null here, where PUN's array read throws.
		if (writing || readIndex >= data.Count) {
			return null;
		}
		return data[readIndex++];
	}
}
