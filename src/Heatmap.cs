/*
 * Every updateTime seconds, this packs tornado positions and sizes into arrays and uploads them to
 * a material as _Points, _Properties and _Points_Length. Each tornado takes two slots: one for its
 * own point and one for a wind-trail point behind it. In each properties entry, x is the radius
 * and y is the strength. No points are shown when there are no tornados or when the GPS upgrade is
 * 0.
 */
using UnityEngine;

public class Heatmap : MonoBehaviour {
	private Vector4[] positions;
	private Vector4[] properties;
	public Material material;
	public int minRadius = 128;
	public int updateTime = 1;
	public int maxWindTrailDistance = 1000;
	private int maxPointCount = 80;
	private int count = 50;
	private float timer = 0;
	private GameController gameController;
	void Start () {
		gameController = GameController.Instance;
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		// The timer is compared with an int, so an updateTime of 1 refreshes about once per
		// second.
		if(timer > updateTime){
			timer = 0;
				updateShader();
		}
	}

	void updateShader(){
		count = gameController.getTornados().Count;
		// With no tornados a zero length is uploaded, so the overlay shows none.
		if (count <= 0) {
				material.SetInt ("_Points_Length", 0);
				return;
		}
		positions = new Vector4[maxPointCount];
		properties = new Vector4[maxPointCount];
		// At GPS level 0, the arrays are uploaded with all zeros and a length of 0.
		if (GlobalValues.Instance.currentGPSUpgrade == 0) {
				material.SetInt ("_Points_Length", 0);
				material.SetVectorArray ("_Points", positions);
				material.SetVectorArray ("_Properties", properties);
				return;
		}
		int j = 0;
		for(int i = 0; i < gameController.getTornados().Count; i ++){
			// Slots are used two at a time, so j takes the values 0, 2, and so on up to 78. After
			// that it reaches 80 and the loop stops, so at most 40 tornados are drawn.
			if(j >= maxPointCount - 1){
				break;
			}
			Tornado tornado = gameController.getTornados()[i];
			// A tornado whose start time and duration are both zero is skipped and takes no slots.
			if(tornado.startTime == 0 && tornado.durationTime == 0){
					continue;
			}
			positions[j] = new Vector4(tornado.transform.position.x, 0, tornado.transform.position.z, 0);
			float radius = 1;
			float lerp = 1;
				switch (tornado.category)
				{
					// The radius is minRadius times a band for each category, with random jitter;
					// with minRadius 128, EF3 gives 224 to 236.8.
					case Tornado.TornadoCategory.EF0: radius = minRadius * UnityEngine.Random.Range( 1f, 1.1f); break;
					case Tornado.TornadoCategory.EF1: radius = minRadius * UnityEngine.Random.Range( 1.25f, 1.35f); break;
					case Tornado.TornadoCategory.EF2: radius = minRadius * UnityEngine.Random.Range(1.50f, 1.60f); break;
					case Tornado.TornadoCategory.EF3: radius = minRadius * UnityEngine.Random.Range(1.75f, 1.85f); break;
					case Tornado.TornadoCategory.EF4: radius = minRadius * UnityEngine.Random.Range(2.00f, 2.10f); break;
					case Tornado.TornadoCategory.EF5: radius = minRadius * UnityEngine.Random.Range(2.50f, 2.60f); break;
				}
				if (tornado.state == Tornado.TornadoState.ENABLED) {
					// The radius is scaled by how much of the column touches the ground, but never
					// drops below minRadius. For example, an EF3 radius of 230 at 0.4 gives 92,
					// which is raised to 128.
					radius = Mathf.Max (minRadius, radius * tornado.columnTouchingGroundPercent);
					lerp = 1;
			} else if (tornado.state != Tornado.TornadoState.DISABLED) {
					if (tornado.tornadoType != Tornado.TornadoType.SURROUND) {
							radius = minRadius * UnityEngine.Random.Range (1f, 1.1f);
					}
					// Strength rises as timer divided by startTime, clamped to between 0.4 and 1,
					// and is scaled again by timer/30 for the first 30 seconds. For example, timer
					// 15 and startTime 60 give 0.4 times 0.5, which is 0.2.
					lerp = Mathf.Max (0.4f, Mathf.Min (1, tornado.timer / tornado.startTime));
					if (tornado.timer < 30) {
							lerp *= tornado.timer / 30;
					}
			} else {
					radius = Mathf.Max (minRadius, radius * tornado.columnTouchingGroundPercent);
					// A disabled tornado fades from 1 to 0 as its timer runs toward deleteTime.
					lerp = Mathf.Max (0, Mathf.Min (1, 1 - tornado.timer / tornado.deleteTime));
			}
					properties [j] = new Vector4 (radius, lerp, 0, 0);
					if (j + 1 < maxPointCount) {
							float speed = Mathf.Max (3, tornado.GetComponent<NoiseMove>().currentSpeed);
							// The trail point sits opposite the movement direction, at speed times
							// radius times 0.25 times strength, capped at maxWindTrailDistance.
							// Speed is floored at 3. This point keeps the tornado's height, unlike
							// the main point, which uses y = 0.
							positions [j + 1] = tornado.transform.position - tornado.GetComponent<NoiseMove> ().getCurrentDirectionInVector3 ().normalized * Mathf.Min (maxWindTrailDistance, speed * radius * 0.25f * lerp);
							// The trail's radius is at most 0.75 of the tornado's, and its
							// strength is at most half.
							properties [j + 1] = new Vector4 (radius * Mathf.Min (0.75f, speed * 0.15f), lerp * Mathf.Min (0.5f, speed * 0.1f), 0, 0);
					}

					j += 2;
		}
				
			// j is the number of slots filled, two per drawn tornado.
			material.SetInt ("_Points_Length", j);
			material.SetVectorArray ("_Points", positions);
			material.SetVectorArray ("_Properties", properties);
	}
}
