// The photo camera of the game level: the Snapshot object (off until GameController.setPlayer hands it the local
// player), its viewfinder with the exposures left, and the photo score text inside GameController.photoScoreUIView.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void SnapshotCamera(Transform canvas, GameController controller)
		{
			Snapshot snapshot = controller.snapshotScript;
			snapshot.viewfinderUIObject = Make.Go("Viewfinder", canvas, false, true);
			snapshot.exposuresText = Make.Text(snapshot.viewfinderUIObject.transform, "ExposuresLabel");
			snapshot.photoScoreText = Make.Text(controller.photoScoreUIView.transform, "PhotoScoreLabel");
		}
	}
}
