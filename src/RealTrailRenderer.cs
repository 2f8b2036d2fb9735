/*
 * Draws a ribbon behind target_ by sampling its pose into a ring buffer and rebuilding one mesh
 * from the samples. Awake sizes the vertex buffers from trailNumberMax_ and writes the triangle
 * indices once; after that only per-vertex data changes. UpdateTrail does nothing until Play is
 * called; once playing, it advances the trail clock, drops expired samples and appends the current
 * pose. CreateMesh then resamples the chain at fixed arc-length steps along cubic Bézier spans
 * built from four neighbouring samples, widening and colouring each vertex pair by its age.
 */
using UnityEngine;

public class RealTrailRenderer : MonoBehaviour
{
	/// <summary>
	/// Inspector settings. time is a sample's lifetime in seconds and turns age into progress 0..1.
	/// The widths are offsets to each side of the centre, so the ribbon is twice as wide. colors
	/// needs at least five entries. minVertexDistance is the arc-length spacing of vertex pairs.
	/// </summary>
	[System.Serializable]
	public class RealTrailRendererConfig
	{
		public float time = 0.2f;

		public float startWidth = 0.5f;
		public float endWidth= 1.0f;

		public Vector3 targetPosition_;

		public Material material_;

		public Color[] colors = new Color[5];

		public float minVertexDistance = 0.5f;
	}


	/// <summary>
	/// One pose of target_, stamped with activeTime_; the edge positions are filled by CreateMesh
	/// on each rebuild.
	/// </summary>
	private struct TrailElement
	{
		public Vector3 position_;
		public Quaternion rotation_;

		public float time_;
		public Vector3 right_;
		public Vector3 up_;
		public Vector3 positionLeft_;
		public Vector3 positionRight_;
	};

	public RealTrailRendererConfig config_;

	private MeshRenderer meshRenderer;
	private MeshFilter meshFilter;
	private Mesh mesh;
	private int verticesNumberMax_;
	private Vector3[] vertices_;
	private int trianglesNumberMax_;
	private int[] triangles_;
	private Vector2[] uv_;
	private Vector3[] normals_;
	private Color[] colors_;
	private const int trailSize_ = 1000; //! 確保する配列の数
	/// <summary>
	/// trailList_ is a ring buffer: trailStart_ is the slot of the oldest live sample, trailLength_
	/// the live count, and the k-th oldest sits at (trailStart_ + k) % trailSize_.
	/// </summary>
	private int trailStart_;
	private int trailLength_;
	private TrailElement[] trailList_ = new TrailElement[trailSize_];

	/// <summary>
	/// Number of vertex pairs; read only in Awake. The default 150 gives 300 vertices and 149 quads
	/// (894 indices).
	/// </summary>
	public int trailNumberMax_ = 150; //! 残像の数

	//! 実時間計測用
	private float activeTime_;

	/// <summary>
	/// Must be assigned before playing, since AddTrail reads its pose for every new sample.
	/// </summary>
	public Transform target_;

	//! 再生に必要な変数
	private bool isPlaying_;

	// Use this for initialization
	void Awake()
	{
		// Each vertex pair is one cross-section, and each gap between consecutive pairs is a quad
		// of two triangles, hence six indices.
		verticesNumberMax_ = trailNumberMax_ * 2;
		trianglesNumberMax_ = (trailNumberMax_ - 1) * 6;

		meshRenderer = gameObject.GetComponent<MeshRenderer>();
		if (meshRenderer == null)
		{
			gameObject.AddComponent<MeshRenderer>();
			meshRenderer = gameObject.GetComponent<MeshRenderer>();
		}

		meshFilter = gameObject.GetComponent<MeshFilter>();
		if (meshFilter == null)
		{
			gameObject.AddComponent<MeshFilter>();
			meshFilter = gameObject.GetComponent<MeshFilter>();
		}

		// Reading .mesh gives this filter its own mesh instance, so the per-frame vertex writes
		// leave any shared mesh asset untouched.
		mesh = meshFilter.mesh;

		vertices_ = new Vector3[verticesNumberMax_];
		triangles_ = new int[trianglesNumberMax_];
		uv_ = new Vector2[verticesNumberMax_];
		normals_ = new Vector3[verticesNumberMax_];
		colors_ = new Color[verticesNumberMax_];

		//! 三角形を構成する頂点インデックスを生成
		int tmp = 0;
		// Quad k joins pair k to pair k+1; for k = 0 the triangles are (0,1,2) and (3,2,1), both
		// with the same winding.
		for (int i = 0; i < trianglesNumberMax_; i += 6)
		{
			triangles_[i] = tmp;
			triangles_[i + 1] = tmp + 1;
			triangles_[i + 2] = tmp + 2;
			triangles_[i + 3] = tmp + 3;
			triangles_[i + 4] = tmp + 2;
			triangles_[i + 5] = tmp + 1;

			tmp += 2;
		}

		//! UVの設定
		for (int i = 0; i < verticesNumberMax_; i += 2)
		{
			// Left edges get u = 0 and right edges u = 1; v is rewritten per frame as age
			// progress.
			uv_[i].x = 0.0f;
			uv_[i + 1].x = 1.0f;
		}


		// Vertices go in before triangles because Unity rejects indices beyond the current vertex
		// count.
		mesh.vertices = vertices_;
		mesh.triangles = triangles_;
		mesh.uv = uv_;

		// config_ must be set here, since the material and every CreateMesh setting come from it.
		ResetTrail();

    }

	//! 表示軌跡のリセット
	public void ResetTrail()
	{
		//! 軌跡出現からの時間
		activeTime_ = 0.0f;

		//! レンダラーの設定
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		if (meshRenderer != null)
		{
			//! マテリアル
			meshRenderer.material = config_.material_;
		}

		//! 軌跡配列のリセット
		trailStart_ = 0;
		// With no samples, CreateMesh parks every vertex at the origin, so nothing shows until two
		// samples exist.
		trailLength_ = 0;

		CreateMesh();

	}

	//! 再生
	public void Play()
	{
		// Play and Stop only gate UpdateTrail; samples and their ages are kept, so call ResetTrail
		// for a fresh trail.
		isPlaying_ = true;
	}


	//! 処理の停止
	public void Stop()
	{
		isPlaying_ = false;
	}


	//! LateUpdateで呼び出して、線を動かす
	public void UpdateTrail(float _time)
	{
		// A zero step, e.g. at timeScale 0, adds no sample with a repeated timestamp.
		if (!isPlaying_) return;

		if (_time <= 0) return;


		//! 時間の取得
		activeTime_ += _time;


		//! 残像の追加
		AddTrail(_time);

		//! 残像の表示
		CreateMesh();

	}


	//! 残像の追加
	void AddTrail(float _time)
	{
		// With time 0.2 at a steady 60 fps, samples up to 12 steps old survive, so about 13 remain
		// after the append.
		while (trailLength_ > 0 && activeTime_ - trailList_[trailStart_].time_ > config_.time)
		{
			trailStart_ = (trailStart_ + 1) % trailSize_;
			trailLength_--;
		}

		TrailElement newTrail = new TrailElement();
		newTrail.time_ = activeTime_;
		newTrail.position_ = target_.position;
		newTrail.rotation_ = target_.rotation;
		// The target's right axis sets the sideways edge offset; its up axis becomes the vertex
		// normal.
		newTrail.right_ = newTrail.rotation_ * Vector3.right;
		newTrail.up_ = newTrail.rotation_ * Vector3.up;
		newTrail.positionLeft_ = Vector3.zero;
		newTrail.positionRight_ = Vector3.zero;

		int index = (trailStart_ + trailLength_) % trailSize_;

		trailList_[index] = newTrail; //! 軌跡の中身を新しいものに入れ替え
		trailLength_++;
	}


	//! メッシュの作成
	void CreateMesh()
	{
		// A non-positive step would never advance distance in the resampling loop, so the mesh is
		// left as it was.
		if (config_.minVertexDistance <= 0.0f) return;

		//! 配列を埋めて残りをスタートポジションに移動
		int count = 0;
		Vector3 startPos = Vector3.zero;
		// A ribbon needs two samples; with fewer, every vertex is parked at startPos, the origin.
		if (trailLength_ >= 2)
		{
			int index;
			int prev = 0, current = 0, next1 = 0, next2 = 0;
			float progress;
			float progressInStep;
			float rate;
			float prevLength = 0.0f, totalLength = 0.0f, distance = 0.0f;
			Vector3 prevPos = Vector3.zero, prevUp = Vector3.zero, prevRight = Vector3.zero;
			Vector3 currentPos = Vector3.zero, currentUp = Vector3.zero, currentRight = Vector3.zero;
			Vector3 next1Pos = Vector3.zero, next1Up = Vector3.zero, next1Right = Vector3.zero;
			Vector3 next2Pos = Vector3.zero, next2Up = Vector3.zero, next2Right = Vector3.zero;
			Vector3 prevPositionLeft, prevPositionRight, currentPositionLeft, currentPositionRight;
			Vector3 next1PositionLeft, next1PositionRight, next2PositionLeft, next2PositionRight;
			Vector3 positionLeft = Vector3.zero, positionRight = Vector3.zero, normal = Vector3.zero;
			Vector3 currDiff = Vector3.zero, nextDiff = Vector3.zero;
			float prevDiffLen = 0.0f, currDiffLen = 0.0f, nextDiffLen = 0.0f;
			Color color = Color.clear;


			// With widths 0.5 and 1.0 at progress 0.5, width is 0.75, so the edges sit 0.75 to
			// either side along right_.
			for (int i = trailLength_ - 1 ; i >= 0; i--)
			{
				index = (trailStart_ + i) % trailSize_;

				progress = (activeTime_ - trailList_[index].time_) / config_.time;

				float width = config_.startWidth * (1.0f - progress) + config_.endWidth * progress;
				currentPos = trailList_[index].position_;
				Vector3 up = trailList_[index].right_ * width;
				trailList_[index].positionLeft_ = currentPos - up;
				trailList_[index].positionRight_ = currentPos + up;
			}

			// Walks newest to oldest with a four-slot window prev, current, next1, next2; missing
			// neighbours at either end repeat the nearest real sample, and vertices are emitted
			// along current to next1.
			for (int i = trailLength_ - 1; i >= 0; i--)
			{
				if (i == trailLength_ - 1)
				{
					prev = (trailStart_ + i) % trailSize_;
					prevUp = trailList_[prev].up_;
					prevRight = trailList_[prev].right_;
					prevPos = trailList_[prev].position_;

					current = prev;
					currentUp = prevUp;
					currentRight = prevRight;
					currentPos = prevPos;

					if (i - 1 >= 0)
					{
						next1 = (trailStart_ + i - 1) % trailSize_;
						next1Up = trailList_[next1].up_;
						next1Right = trailList_[next1].right_;
						next1Pos = trailList_[next1].position_;

						if (i - 2 >= 0)
						{
							next2 = (trailStart_ + i - 2) % trailSize_;
							next2Up = trailList_[next2].up_;
							next2Right = trailList_[next2].right_;
							next2Pos = trailList_[next2].position_;
						}
						else
						{
							next2 = next1;
							next2Up = next1Up;
							next2Right = next1Right;
							next2Pos = next1Pos;
						}
					}
					else
					{
						next1 = prev;
						next1Up = prevUp;
						next1Right = prevRight;
						next1Pos = prevPos;
						next2 = next1;
						next2Up = next1Up;
						next2Right = next1Right;
						next2Pos = next1Pos;
					}

					// prevDiffLen starts equal to currDiffLen because the head has no segment
					// before it.
					currDiff = trailList_[next1].position_ - trailList_[current].position_;
					nextDiff = trailList_[next2].position_ - trailList_[next1].position_;

					currDiffLen = currDiff.magnitude;
					prevDiffLen = currDiffLen;
					nextDiffLen = nextDiff.magnitude;

				}
				else
				{
					// Slides the window one sample toward the tail; lengths shift down a slot so
					// only the new far segment is measured.
					prev = current;
					prevUp = currentUp;
					prevRight = currentRight;
					prevPos = currentPos;
					current = next1;
					currentUp = next1Up;
					currentRight = next1Right;
					currentPos = next1Pos;
					next1 = next2;
					next1Up = next2Up;
					next1Right = next2Right;
					next1Pos = next2Pos;

					if (i - 2 >= 0)
					{
						next2 = (trailStart_ + i - 2) % trailSize_;
						next2Up = trailList_[next2].up_;
						next2Right = trailList_[next2].right_;
						next2Pos = trailList_[next2].position_;
					}
					else
					{
						next2 = next1;
						next2Up = next1Up;
						next2Right = next1Right;
						next2Pos = next1Pos;
					}

					prevDiffLen = currDiffLen;
					currDiff = nextDiff;
					currDiffLen = nextDiffLen;

					// Near the tail, with no sample beyond next1, nextDiffLen keeps its last
					// value.
					if (i - 2 >= 0)
					{
						nextDiff = trailList_[next2].position_ - trailList_[next1].position_;
						nextDiffLen = nextDiff.magnitude;
					}

				}

				// The oldest sample is emitted once at progress 1, which gives exactly colors[4]
				// and v = 1.
				if (i == 0)
				{
					progress = 1.0f;

					normal = trailList_[current].up_;
					positionLeft = trailList_[current].positionLeft_;
					positionRight = trailList_[current].positionRight_;

					if (count < verticesNumberMax_)
					{

						if (progress < 0.25f)
						{
							progressInStep = progress * 4.0f;
							rate = 1.0f - progressInStep;

							color.r = config_.colors[0].r * rate + config_.colors[1].r * progressInStep;
							color.g = config_.colors[0].g * rate + config_.colors[1].g * progressInStep;
							color.b = config_.colors[0].b * rate + config_.colors[1].b * progressInStep;
							color.a = config_.colors[0].a * rate + config_.colors[1].a * progressInStep;
						}
						else if (progress < 0.5f)
						{
							progressInStep = (progress - 0.25f) * 4.0f;
							rate = 1.0f - progressInStep;

							color.r = config_.colors[1].r * rate + config_.colors[2].r * progressInStep;
							color.g = config_.colors[1].g * rate + config_.colors[2].g * progressInStep;
							color.b = config_.colors[1].b * rate + config_.colors[2].b * progressInStep;
							color.a = config_.colors[1].a * rate + config_.colors[2].a * progressInStep;
						}
						else if (progress < 0.75f)
						{
							progressInStep = (progress - 0.5f) * 4.0f;
							rate = 1.0f - progressInStep;

							color.r = config_.colors[2].r * rate + config_.colors[3].r * progressInStep;
							color.g = config_.colors[2].g * rate + config_.colors[3].g * progressInStep;
							color.b = config_.colors[2].b * rate + config_.colors[3].b * progressInStep;
							color.a = config_.colors[2].a * rate + config_.colors[3].a * progressInStep;
						}
						else
						{
							progressInStep = (progress - 0.75f) * 4.0f;
							rate = 1.0f - progressInStep;

							color.r = config_.colors[3].r * rate + config_.colors[4].r * progressInStep;
							color.g = config_.colors[3].g * rate + config_.colors[4].g * progressInStep;
							color.b = config_.colors[3].b * rate + config_.colors[4].b * progressInStep;
							color.a = config_.colors[3].a * rate + config_.colors[4].a * progressInStep;
						}
 
						vertices_[count] = positionLeft;
						normals_[count] = normal;
						uv_[count].y = progress;
						colors_[count] = color;
						count++;

						vertices_[count] = positionRight;
						normals_[count] = normal;
						uv_[count].y = progress;
						colors_[count] = color;
						count++;
					}
				}
				else
				{
					// prevLength and totalLength are the cumulative chord lengths from the head to
					// current and to next1.
					prevLength = totalLength;
					totalLength += currDiffLen;

					// A zero-length segment, e.g. when the target didn't move, emits nothing and
					// avoids dividing by zero.
					if (currDiffLen > 0.0f)
					{
						// distance carries over between segments, so pairs are evenly spaced along
						// the whole chain: with step 0.5 and segments 0.3 then 0.9, emits happen
						// at 0, 0.5 and 1.0.
						while (distance < totalLength)
						{
							progressInStep = (distance - prevLength) / currDiffLen;

							prevPositionLeft = trailList_[prev].positionLeft_;
							prevPositionRight = trailList_[prev].positionRight_;

							currentPositionLeft = trailList_[current].positionLeft_;
							currentPositionRight = trailList_[current].positionRight_;

							next1PositionLeft = trailList_[next1].positionLeft_;
							next1PositionRight = trailList_[next1].positionRight_;

							next2PositionLeft = trailList_[next2].positionLeft_;
							next2PositionRight = trailList_[next2].positionRight_;

							// t places the point on a span from prev to next2 by length; with
							// three equal segments it runs 1/3 to 2/3 across this one.
							float t = (distance - prevLength + prevDiffLen) / (prevDiffLen + currDiffLen + nextDiffLen);
							float t2 = t * t;
							float t3 = t2 * t;
							float inv = 1.0f - t;
							float inv2 = inv * inv;
							float inv3 = inv2 * inv;

							// Cubic Bernstein weights: the curve passes through prev and next2
							// only, so current and next1 pull the ribbon rather than lie on it.
							float coef1 = 3.0f * inv2 * t;
							float coef2 = 3.0f * inv * t2;

							positionLeft.x = inv3 * prevPositionLeft.x + coef1 * currentPositionLeft.x + coef2 * next1PositionLeft.x + t3 * next2PositionLeft.x;
							positionLeft.y = inv3 * prevPositionLeft.y + coef1 * currentPositionLeft.y + coef2 * next1PositionLeft.y + t3 * next2PositionLeft.y;
							positionLeft.z = inv3 * prevPositionLeft.z + coef1 * currentPositionLeft.z + coef2 * next1PositionLeft.z + t3 * next2PositionLeft.z;

							positionRight.x = inv3 * prevPositionRight.x + coef1 * currentPositionRight.x + coef2 * next1PositionRight.x + t3 * next2PositionRight.x;
							positionRight.y = inv3 * prevPositionRight.y + coef1 * currentPositionRight.y + coef2 * next1PositionRight.y + t3 * next2PositionRight.y;
							positionRight.z = inv3 * prevPositionRight.z + coef1 * currentPositionRight.z + coef2 * next1PositionRight.z + t3 * next2PositionRight.z;

							// Age from the interpolated timestamps over config_.time; it stays in
							// 0..1 because expired samples were removed.
							progress = (activeTime_ - trailList_[current].time_ * (1.0f - progressInStep) - trailList_[next1].time_ * progressInStep) / config_.time;

							rate = 1.0f - progressInStep;
							normal.x = trailList_[current].up_.x * rate + trailList_[next1].up_.x * progressInStep;
							normal.y = trailList_[current].up_.y * rate + trailList_[next1].up_.y * progressInStep;
							normal.z = trailList_[current].up_.z * rate + trailList_[next1].up_.z * progressInStep;

							// Once the buffer is full, further points are dropped and the outer
							// loop stops after this segment.
							if (count < verticesNumberMax_)
							{

								// Four quarters each blend two adjacent colors: progress 0.6 gives
								// step 0.4, so 0.6 × colors[2] + 0.4 × colors[3].
								if (progress < 0.25f)
								{
									progressInStep = progress * 4.0f;
									rate = 1.0f - progressInStep;

									color.r = config_.colors[0].r * rate + config_.colors[1].r * progressInStep;
									color.g = config_.colors[0].g * rate + config_.colors[1].g * progressInStep;
									color.b = config_.colors[0].b * rate + config_.colors[1].b * progressInStep;
									color.a = config_.colors[0].a * rate + config_.colors[1].a * progressInStep;
								}
								else if(progress < 0.5f)
								{
									progressInStep = (progress - 0.25f) * 4.0f;
									rate = 1.0f - progressInStep;

									color.r = config_.colors[1].r * rate + config_.colors[2].r * progressInStep;
									color.g = config_.colors[1].g * rate + config_.colors[2].g * progressInStep;
									color.b = config_.colors[1].b * rate + config_.colors[2].b * progressInStep;
									color.a = config_.colors[1].a * rate + config_.colors[2].a * progressInStep;
								}
								else if (progress < 0.75f)
								{
									progressInStep = (progress - 0.5f) * 4.0f;
									rate = 1.0f - progressInStep;

									color.r = config_.colors[2].r * rate + config_.colors[3].r * progressInStep;
									color.g = config_.colors[2].g * rate + config_.colors[3].g * progressInStep;
									color.b = config_.colors[2].b * rate + config_.colors[3].b * progressInStep;
									color.a = config_.colors[2].a * rate + config_.colors[3].a * progressInStep;
								}
								else
								{
									progressInStep = (progress - 0.75f) * 4.0f;
									rate = 1.0f - progressInStep;

									color.r = config_.colors[3].r * rate + config_.colors[4].r * progressInStep;
									color.g = config_.colors[3].g * rate + config_.colors[4].g * progressInStep;
									color.b = config_.colors[3].b * rate + config_.colors[4].b * progressInStep;
									color.a = config_.colors[3].a * rate + config_.colors[4].a * progressInStep;
								}
								
								vertices_[count] = positionLeft;
								normals_[count] = normal;
								uv_[count].y = progress;
								colors_[count] = color;
								count++;		

								vertices_[count] = positionRight;
								normals_[count] = normal;
								uv_[count].y = progress;
								colors_[count] = color;
								count++;
							}

							distance += config_.minVertexDistance;

						} //! while process

					} //! if currDiffLen > 0.0

				} //! if normal

				if(count > 0) startPos = vertices_[count - 1];

				if (count >= verticesNumberMax_)
				{
					break;
				}

			} //! for
		}

		//! 残りを最後尾の座標にセット
		for (int i = count; i < verticesNumberMax_; i++)
		{
			// Parked vertices give the unused triangles zero area, so nothing is drawn past the
			// tail.
			vertices_[i] = startPos;
		}

		//! バッファに関連付け
		mesh.vertices = vertices_;
		mesh.normals = normals_;
		mesh.uv = uv_;
		mesh.colors = colors_;

		//! バウンディングボックスの再計算
		mesh.RecalculateBounds();
	}

}
