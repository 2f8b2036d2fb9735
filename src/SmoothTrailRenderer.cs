/*
 * Draws a ribbon behind a moving transform by recording one sample per frame into a fixed ring
 * buffer and rebuilding a mesh from it. LateUpdate passes the frame time to UpdateTrail.
 * UpdateTrail runs Initialize lazily, then either appends a sample (after expiring those older
 * than m_Time) or only expires samples, and finally calls CreateMesh. CreateMesh turns each sample
 * into left and right edge points and joins them with cubic Bezier curves sampled every
 * m_MinVertexDistance of length. It writes vertex pairs into scratch arrays from
 * SmoothTrailRendererCache, which every instance with the same trailNumberMax_ shares.
 */
using UnityEngine;

public class SmoothTrailRenderer : MonoBehaviour {
	public UnityEngine.Rendering.ShadowCastingMode m_CastShadows;
	public bool m_ReceiveShadows;
	public bool m_DynamicOccludee;
	public MotionVectorGenerationMode m_MotionVectors;
	public bool m_Autodestruct;

	public Material[] m_Materials = new Material[1];

	[Tooltip("How long the tail should be (seconds) [0, infinity]")]
	public float m_Time = 1f;

	[Tooltip("The minimum distance to spawn a new point on the trail [0, infinity]")]
	public float m_MinVertexDistance = 0.04f;

	[Tooltip("Width curve.")]
	public AnimationCurve m_WidthCurve;

	[Tooltip("The gradient describing the color along the line.")]
	public Gradient m_Color;

	[Tooltip("Pause/unpause trail generation.")]
	public bool m_Emitting = true;

	[Tooltip("The multiplier applied to the curve, describing the width (in world space) along the line.")]
	public float m_WidthMultiplier = 1f;
	/// <summary>
	/// Caps the mesh at this many vertex pairs. Vertex and index counts are fixed from it once in
	/// Initialize, so later changes have no effect. Example: 32 gives 64 vertices and 31 quads (186
	/// indices).
	/// </summary>
	public int trailNumberMax_ = 32;

	public int m_CornerVertices;
	public int m_EndCapVertices;
	public bool m_GenerateLightingData;
	public LineAlignment m_Alignment;
	public LineTextureMode m_TextureMode;
	public string m_SortingLayerName;
	public int m_OrderInLayer;

	public UnityEngine.Rendering.LightProbeUsage m_LightProbes;
	public UnityEngine.Rendering.ReflectionProbeUsage m_ReflectionProbes;

	[Tooltip("Użycie traili tylko tych które są widoczne na ekranie (jak w Akirze)")]
	public bool m_useVisibleSourceOnly;

	[Tooltip("sprawdza raytrace z tymi warstwami czy są kolizje")]
	public LayerMask m_checkVisibilityLayerMask;

	public enum TargetType {
		Current,
		Target,
		ParticleConnection
	}

	[Tooltip("typ targetu traila")]
	public TargetType m_targetType;

	[Tooltip("target traila jak ustawione targetType na Target")]
	public Transform m_targetTransform;

	[Tooltip("target traila jak ustawione targetType na ParticleConnection")]
	public FX.ParticleConnectoToTransform m_particleConnection;

	MeshRenderer		meshRenderer;
	MeshFilter			meshFilter;
	Mesh				mesh;
	int					verticesNumberMax_, trianglesNumberMax_;

	/// <summary>
	/// Capacity of the sample ring buffer; the cache's per-slot edge arrays are sized from it too.
	/// </summary>
	public const int	trailSize_ = 1000;

	/// <summary>
	/// One recorded sample: world position, time on the activeTime_ clock, the source's right and
	/// up axes at that moment, and a 0 or 1 visibility that scales vertex alpha.
	/// </summary>
	struct TrailElement {
		public Vector3	position_;
		public float	time_;
		public Vector3	right_;
		public Vector3	up_;
		public float	isVisible;
	}
	TrailElement[] trailList_;
	/// <summary>
	/// The oldest sample sits at trailStart_ and the newest at (trailStart_ + trailLength_ - 1) %
	/// trailSize_. Expiring advances the start, while appending grows the length.
	/// </summary>
	int	trailStart_, trailLength_;
	/// <summary>
	/// Seconds accumulated through UpdateTrail since the last Clear; sample ages are measured
	/// against it, not against Time.time.
	/// </summary>
	float activeTime_;
	bool initialized = false;
	/// <summary>
	/// Parity (0 or 1) that picks which sample the pairwise Bezier walk in CreateMesh starts from.
	/// </summary>
	int trailSync = 0;

	/// <summary>
	/// Builds the renderer components and the fixed index buffer once; every later call returns
	/// immediately.
	/// </summary>
	void Initialize () {
		if (initialized) {
			return;
		}

		trailList_ = new TrailElement[trailSize_];

		verticesNumberMax_ = trailNumberMax_ * 2;

		// Each quad between consecutive vertex pairs needs two triangles, which is six indices.
		trianglesNumberMax_ = (trailNumberMax_ - 1) * 6;

		meshRenderer = gameObject.GetComponent<MeshRenderer>();
		if (meshRenderer == null) {
			gameObject.AddComponent<MeshRenderer>();
			meshRenderer = gameObject.GetComponent<MeshRenderer>();
		}

		meshFilter = gameObject.GetComponent<MeshFilter>();
		if (meshFilter == null) {
			gameObject.AddComponent<MeshFilter>();
			meshFilter = gameObject.GetComponent<MeshFilter>();
		}
		mesh = meshFilter.mesh;

		Vector3[] vertices = SmoothTrailRendererCache.GetVerticesArray(verticesNumberMax_);
		int[] triangles = SmoothTrailRendererCache.GetTrianglesArray(trianglesNumberMax_);
		Vector2[] uv = SmoothTrailRendererCache.GetUvArray(verticesNumberMax_);
		Vector3[] normals = SmoothTrailRendererCache.GetNormalsArray(verticesNumberMax_);
		Color[] colors = SmoothTrailRendererCache.GetColorsArray(verticesNumberMax_);

		int vertexIndex = 0;
		// Pair k holds left vertex 2k and right vertex 2k+1. The quad to pair k+1 uses (2k, 2k+1,
		// 2k+2) and (2k+3, 2k+2, 2k+1), so pair 0 gives 0,1,2 and 3,2,1.
		for (int i = 0; i < trianglesNumberMax_; i += 6) {
			triangles[i] = vertexIndex;
			triangles[i + 1] = vertexIndex + 1;
			triangles[i + 2] = vertexIndex + 2;
			
			triangles[i + 3] = vertexIndex + 3;
			triangles[i + 4] = vertexIndex + 2;
			triangles[i + 5] = vertexIndex + 1;

			vertexIndex += 2;
		}

		// U runs across the ribbon: 0 on every left (even) vertex and 1 on every right (odd) one.
		// V is set per frame in CreateMesh.
		for (int i = 0; i < verticesNumberMax_; i+=2) {
			uv[i].x = 0;
			uv[i + 1].x = 1;
		}

		// Vertices are assigned before triangles so that every index, up to verticesNumberMax_ -
		// 1, refers to an existing vertex when the index list is set.
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uv;

		SetupMeshRenderer();

		// Set before Clear so that Clear rebuilds the mesh. With no samples, every vertex
		// collapses onto one point and nothing is visible.
		initialized = true;

		Clear();
	}

	/// <summary>
	/// Copies the inspector rendering options onto the MeshRenderer. It runs only from Initialize,
	/// so edits made afterwards are not applied.
	/// </summary>
	void SetupMeshRenderer()
	{
		meshRenderer.shadowCastingMode = m_CastShadows;
		meshRenderer.receiveShadows = m_ReceiveShadows;
		meshRenderer.allowOcclusionWhenDynamic = m_DynamicOccludee;
		meshRenderer.motionVectorGenerationMode = m_MotionVectors;
		meshRenderer.sharedMaterials = m_Materials;

		meshRenderer.lightProbeUsage = m_LightProbes;
		meshRenderer.reflectionProbeUsage = m_ReflectionProbes;
	}

	/// <summary>
	/// Drops every sample and restarts the age clock; before Initialize it only resets the
	/// counters.
	/// </summary>
	public void Clear () {
		activeTime_ = 0;
		trailStart_ = 0;
		trailLength_ = 0;
		if (initialized) {
			CreateMesh();
		}
	}

	/// <summary>
	/// True only while emitting, while the GameObject itself is active and while this component is
	/// enabled.
	/// </summary>
	public bool isPlaying { get { return m_Emitting && gameObject.activeSelf && enabled; } }
	public void Play() { m_Emitting = true; }
	/// <summary>
	/// The default keeps existing samples, which then expire through RemoveTrail over m_Time
	/// seconds; StopEmittingAndClear empties the trail at once.
	/// </summary>
	public void Stop(ParticleSystemStopBehavior StopBehavior = ParticleSystemStopBehavior.StopEmitting) {
		m_Emitting = false;
		if (StopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) { Clear(); }
	}

	void LateUpdate () {
		UpdateTrail(Time.deltaTime);
	}

	public void UpdateTrail (float _time) {
		// A zero or negative step (a paused clock) or a non-positive m_Time leaves the trail and
		// mesh untouched, and nothing is initialized until a valid call arrives.
		if (_time <= 0 || m_Time <= 0) {
			return;
		}

		Initialize();

		activeTime_ += _time;

		if (m_Emitting) {
			AddTrail(_time);
		} else {
			// No sample is appended here, so the newest slot stays put. This extra flip cancels
			// the one CreateMesh makes when it has two or more samples, which keeps the Bezier
			// pairing on the same samples.
			RemoveTrail(_time);
			trailSync++;
			trailSync = trailSync % 2;
		}
		
		CreateMesh();
	}

	/// <summary>
	/// Picks the transform to sample: the target, or the connection's pivot, for those modes. It
	/// falls back to this object's own transform when the reference is missing.
	/// </summary>
	Transform GetTransform() {
		if (m_targetType == TargetType.Target) {
			if (m_targetTransform != null) {
				return m_targetTransform;
			}
		}
		else if (m_targetType == TargetType.ParticleConnection)
        {
			if (m_particleConnection != null)
            {
				if (m_particleConnection.ConnectPivot != null)
                {
					return m_particleConnection.ConnectPivot;
                }
            }
        }
		return transform;
	}

	/// <summary>
	/// Expires samples older than m_Time from the oldest end. trailStart_ + trailLength_ stays
	/// constant, so the newest slot does not move here.
	/// </summary>
	void RemoveTrail (float _time) {
		while (trailLength_ > 0 && activeTime_ - trailList_[trailStart_].time_ > m_Time) {
			trailStart_ = (trailStart_ + 1) % trailSize_;
			trailLength_--;
		}
	}

	void AddTrail (float _time) {
		while (trailLength_ > 0 && activeTime_ - trailList_[trailStart_].time_ > m_Time) {
			trailStart_ = (trailStart_ + 1) % trailSize_;
			trailLength_--;
		}

		Transform objectTransform = GetTransform();

		TrailElement trailElement = new TrailElement();
		trailElement.time_ = activeTime_;
		trailElement.position_ = objectTransform.position;
		Quaternion q = objectTransform.rotation;
		trailElement.right_ = q * Vector3.right;
		trailElement.up_ = q * Vector3.up;

		// A sample is hidden when the camera lies behind the source's forward direction, or when
		// anything on the layer mask blocks the ray toward the camera. The ray stops short by the
		// near clip distance: for example, a camera 10 units away with a near plane of 0.3 casts
		// 9.7 units.
		if (m_useVisibleSourceOnly) {
			Camera cam = SolvaVo.VirtualCamera.MassVirtualCameraTarget.gameplayCamera;
			Vector3 c_forward = objectTransform.forward;
			Vector3 direction = cam.transform.position - trailElement.position_;
			if (Vector3.Dot(c_forward, direction) < 0) {
				trailElement.isVisible = 0.0f;
			} else {
				float distance = direction.magnitude;
				direction.x /= distance; direction.y /= distance; direction.z /= distance;
				distance -= cam.nearClipPlane;
				if (Physics.Raycast(trailElement.position_, direction, distance, m_checkVisibilityLayerMask, QueryTriggerInteraction.Ignore)) {
					trailElement.isVisible = 0.0f;
				} else {
					trailElement.isVisible = 1.0f;
				}
			}
		} else {
			trailElement.isVisible = 1.0f;
		}

		// Appends at the tail, one point per update; when the ring is full the oldest point is
		// dropped first.
		if (trailLength_ >= trailSize_) {
			trailStart_ = (trailStart_ + 1) % trailSize_;
			trailLength_--;
		}
		// Example: start 998 and length 5 in the 1000-slot ring write slot 3.
		int io = (trailStart_ + trailLength_) % trailSize_;
		trailList_[io] = trailElement;
		trailLength_++;
	}

	/// <summary>
	/// Rebuilds the whole mesh from the current samples on every call. Positions are stored
	/// relative to this transform's position, so the transform's rotation is reset to identity
	/// while samples are laid out.
	/// </summary>
	void CreateMesh () {
		// A non-positive spacing would keep the sampling loop below from advancing, so the mesh is
		// left as it is.
		if (m_MinVertexDistance <= 0) return;

		Initialize();

		Camera mainCamera = null;
		switch (m_Alignment){
			case LineAlignment.View:
			mainCamera = SolvaVo.VirtualCamera.MassVirtualCameraTarget.gameplayCamera;
			break;
		}

		Vector3 thisPosition = transform.position;
		int segmentVertexIndex = 0;
		Vector3 lastVertexPosition = new Vector3();
		int pre = 0, nxt = 0, ppre = 0, nnxt = 0;
		float lengthPreLeft = 0, lengthLeft = 0, lengthCurrent = 0;
		Vector3 prePosition, nextPosition;
		Vector3 ppostion = lastVertexPosition, nnextPosition = lastVertexPosition;
		float lastLength = 0, dLength = 0, deltaLength = 0;
		float visible = 1.0f, visible2 = 1.0f;
		float v, vn, vr, vr2, vr3, ivr, ivr2, ivr3, b1, b2, ivn, widthHalf, preTime, nextTime;
		Color color;
		Vector3 temp;
		Vector3 dpre, dright;
		Vector3 leftPre, rightPre, leftNxt, rightNxt, leftPpre, rightPpre, leftNnxt, rightNnxt;
		Vector3 vleft, vright, wleft, wright;
		Vector3 vertexLeft, vertexRight, normal, upNxt, upPpre;
		Vector3[] vertices = SmoothTrailRendererCache.GetVerticesArray(verticesNumberMax_);
		Vector2[] uvs = SmoothTrailRendererCache.GetUvArray(verticesNumberMax_);
		Vector3[] normals = SmoothTrailRendererCache.GetNormalsArray(verticesNumberMax_);
		Color[] colors = SmoothTrailRendererCache.GetColorsArray(verticesNumberMax_);
		Vector3[] v_positionUpList = SmoothTrailRendererCache.GetPositionUpArray();
		Vector3[] v_positionLeftList = SmoothTrailRendererCache.GetPositionLeftArray();
		Vector3[] v_positionRightList = SmoothTrailRendererCache.GetPositionRightArray();

		// With fewer than two samples no vertices are produced, and the cleanup below collapses
		// the whole mesh.
		if (trailLength_ >= 2) {
			switch (m_Alignment) {
				case LineAlignment.View:
				// Width runs along the cross product of the direction to the camera (taken once
				// from this object's position) and the direction from the older neighbour, so the
				// ribbon faces the camera. The oldest sample reuses the direction from the
				// previous iteration, and normals point toward the camera.
				transform.rotation = Quaternion.identity;
				Vector3 ce = mainCamera.transform.position - thisPosition;
				Vector3 cse = ce.normalized;
				Vector3 se = Vector3.zero;
				for (int i = trailLength_ - 1; i >= 0; i--) {
					int io = (trailStart_ + i) % trailSize_;
					int ioNext;
					if (i >= 1) {
						ioNext = (trailStart_ + i - 1) % trailSize_;
						ce = trailList_[io].position_ - trailList_[ioNext].position_;
						se = ce.normalized;
					}
					else {
						ioNext = io;
					}
					
					// Age fraction: 0 for a sample taken now, 1 for one m_Time old. Example: a
					// sample 0.25 s old with m_Time 1 gets a half-width of 0.5 * multiplier *
					// curve(0.25).
					float f = (activeTime_ - trailList_[io].time_) / m_Time;

					widthHalf = 0.5f * m_WidthMultiplier * m_WidthCurve.Evaluate(f);
					Vector3 vertex = trailList_[io].position_;
					vertex.x -= thisPosition.x;
					vertex.y -= thisPosition.y;
					vertex.z -= thisPosition.z;

					Vector3 widthDirection = Vector3.Cross(cse, se);
					widthDirection.x *= widthHalf;
					widthDirection.y *= widthHalf;
					widthDirection.z *= widthHalf;

					Vector3 up_ = cse;
					v_positionUpList[io] = up_;
					temp.x = vertex.x - widthDirection.x;
					temp.y = vertex.y - widthDirection.y;
					temp.z = vertex.z - widthDirection.z;
					v_positionLeftList[io] = temp;
					temp.x = vertex.x + widthDirection.x;
					temp.y = vertex.y + widthDirection.y;
					temp.z = vertex.z + widthDirection.z;
					v_positionRightList[io] = temp;
				}					
				break;

				// Width follows each sample's recorded right axis and the normal follows its
				// recorded up axis, so the ribbon keeps the source's orientation at each moment.
				case LineAlignment.TransformZ:
				transform.rotation = Quaternion.identity;

				for (int i = trailLength_ - 1; i >= 0; i--) {
					int io = (trailStart_ + i) % trailSize_;

					float f = (activeTime_ - trailList_[io].time_) / m_Time;
					widthHalf = 0.5f * m_WidthMultiplier * m_WidthCurve.Evaluate(f);
					Vector3 vertex = trailList_[io].position_;
					vertex.x -= thisPosition.x;
					vertex.y -= thisPosition.y;
					vertex.z -= thisPosition.z;

					Vector3 widthDirection = trailList_[io].right_;
					widthDirection.x *= widthHalf;
					widthDirection.y *= widthHalf;
					widthDirection.z *= widthHalf;

					Vector3 up_ = trailList_[io].up_;
					v_positionUpList[io] = up_;
					temp.x = vertex.x - widthDirection.x;
					temp.y = vertex.y - widthDirection.y;
					temp.z = vertex.z - widthDirection.z;
					v_positionLeftList[io] = temp;
					temp.x = vertex.x + widthDirection.x;
					temp.y = vertex.y + widthDirection.y;
					temp.z = vertex.z + widthDirection.z;
					v_positionRightList[io] = temp;
				}					
				break;
			}

			// While emitting, each frame appends one sample and the newest slot advances by one.
			// With this flip, the walk's starting slot (newest minus parity) changes only every
			// second frame; for example, newest slots 3,4,5,6 give starts 3,3,5,5. The same
			// samples therefore stay paired from frame to frame.
			++trailSync;
			trailSync = trailSync % 2;

			//任意の3次ベジェ曲線
			for (int i = trailLength_ - 1 - trailSync; i >= 0; i -= 2){
				// First curve: with parity 0 it starts exactly on the newest sample (pre and nxt
				// coincide). With parity 1 it starts on the newest sample and uses the next one as
				// a control point.
				if (i == trailLength_ - 1 - trailSync) {
					if (trailSync == 0) {
						pre      = (trailStart_ + i) % trailSize_;
						prePosition = trailList_[pre].position_;
						prePosition.x -= thisPosition.x;
						prePosition.y -= thisPosition.y;
						prePosition.z -= thisPosition.z;

						nxt = pre;
						nextPosition = prePosition;
					}
					else{
						pre      = ( trailStart_ + i + 1 ) % trailSize_;
						prePosition = trailList_[pre].position_;
						prePosition.x -= thisPosition.x;
						prePosition.y -= thisPosition.y;
						prePosition.z -= thisPosition.z;

						nxt       = (trailStart_ + i    ) % trailSize_;
						nextPosition = trailList_[nxt].position_;
						nextPosition.x -= thisPosition.x;
						nextPosition.y -= thisPosition.y;
						nextPosition.z -= thisPosition.z;
					}

					if (i-1 < 0){
						ppre   = nxt;
						ppostion = nextPosition;

						nnxt  = ppre;
						nnextPosition = ppostion;
					}
					else{
						ppre   = (trailStart_ + i - 1) % trailSize_;
						ppostion = trailList_[ppre].position_;
						ppostion.x -= thisPosition.x;
						ppostion.y -= thisPosition.y;
						ppostion.z -= thisPosition.z;
					
						if (i-2<0){
							nnxt  = ppre;
							nnextPosition = ppostion;
						}
						else{
							nnxt       = (trailStart_ + i - 2) % trailSize_;
							nnextPosition = trailList_[nnxt].position_;
							nnextPosition.x -= thisPosition.x;
							nnextPosition.y -= thisPosition.y;
							nnextPosition.z -= thisPosition.z;
						}
					}

					// dLength spans nxt to ppre, and deltaLength is half of ppre to nnxt;
					// deltaLength becomes the next curve's lastLength, so each curve is credited
					// roughly its midpoint-to-midpoint length. The first curve instead gets 0 or
					// the full pre-to-nxt distance, since it starts on pre itself.
					dpre = trailList_[ppre].position_ - trailList_[nxt].position_;
					dright = trailList_[nnxt].position_ - trailList_[ppre].position_;
					if (trailSync == 0) {
						lastLength            = 0.0f;
						dLength             = dpre.magnitude;
						deltaLength         = dright.magnitude * 0.5f;
					}
					else{
						Vector3 idle = trailList_[nxt].position_ - trailList_[pre].position_;
						lastLength = idle.magnitude;
						dLength = dpre.magnitude;
						deltaLength = dright.magnitude * 0.5f;
					}
				}else{
					pre   = ppre;
					prePosition = ppostion;
					nxt   = nnxt;
					nextPosition = nnextPosition;

					if (i-1 < 0){
						ppre = nxt;
						ppostion = nextPosition;
						nnxt = ppre;
						nnextPosition = ppostion;
					}
					else{
						ppre   = (trailStart_ + i - 1) % trailSize_;
						ppostion = trailList_[ppre].position_;
						ppostion.x -= thisPosition.x;
						ppostion.y -= thisPosition.y;
						ppostion.z -= thisPosition.z;

						if (i-2 < 0){
							nnxt = ppre;
							nnextPosition = ppostion;
						}
						else{
							nnxt   = (trailStart_ + i - 2) % trailSize_;
							nnextPosition = trailList_[nnxt].position_;
							nnextPosition.x -= thisPosition.x;
							nnextPosition.y -= thisPosition.y;
							nnextPosition.z -= thisPosition.z;
						}
					}

					dpre = trailList_[ppre].position_ - trailList_[nxt].position_;
					dright = trailList_[nnxt].position_ - trailList_[ppre].position_;
					lastLength            = deltaLength;
					dLength             = dpre.magnitude;
					deltaLength         = dright.magnitude * 0.5f;
				}

				// At the last step only one vertex pair is written, on sample nxt, with the
				// gradient evaluated at its end (1).
				if (i==0 || i==1){
					v = 1.0f;
					normal = v_positionUpList[nxt];
					vertexLeft = v_positionLeftList[nxt];
					vertexRight = v_positionRightList[nxt];
					visible = trailList_[nxt].isVisible;

					if (segmentVertexIndex < verticesNumberMax_){
						color = m_Color.Evaluate(v);
						color.r = Mathf.GammaToLinearSpace(color.r);
						color.g = Mathf.GammaToLinearSpace(color.g);
						color.b = Mathf.GammaToLinearSpace(color.b);
						color.a *= visible;
						vertices[segmentVertexIndex] = vertexLeft;
						normals[segmentVertexIndex] = normal;
						colors[segmentVertexIndex] = color;
						++segmentVertexIndex;

						vertices[segmentVertexIndex] = vertexRight;
						normals[segmentVertexIndex] = normal;
						colors[segmentVertexIndex] = color;
						++segmentVertexIndex;
					}
				}else{
					lengthPreLeft       = lengthLeft;
					// lengthCurrent carries across curves, so pairs stay m_MinVertexDistance apart
					// along the whole trail. Example: a curve spanning 0.10 to 0.20, with spacing
					// 0.04 and lengthCurrent 0.12, places pairs at vr 0.2 and 0.6 and leaves 0.20
					// for the next curve.
					lengthLeft       = lengthLeft + dLength + (lastLength + deltaLength);

					if (lengthLeft - lengthPreLeft > 0.0f){
						leftPre = v_positionLeftList[pre];
						rightPre = v_positionRightList[pre];
						leftNxt = v_positionLeftList[nxt];
						rightNxt = v_positionRightList[nxt];
						leftPpre = v_positionLeftList[ppre];
						rightPpre = v_positionRightList[ppre];
						leftNnxt = v_positionLeftList[nnxt];
						rightNnxt = v_positionRightList[nnxt];

						// The first curve starts on pre's own edge points. Later curves start on
						// the pre/nxt midpoint, which is where the previous curve ended.
						if (i == trailLength_ - 1 - trailSync){
							vleft = leftPre;
							vright = rightPre;
						}else{
							vleft.x = (leftPre.x + leftNxt.x) * 0.5f;
							vleft.y = (leftPre.y + leftNxt.y) * 0.5f;
							vleft.z = (leftPre.z + leftNxt.z) * 0.5f;
							vright.x = (rightPre.x + rightNxt.x) * 0.5f;
							vright.y = (rightPre.y + rightNxt.y) * 0.5f;
							vright.z = (rightPre.z + rightNxt.z) * 0.5f;
						}

						wleft.x = (leftPpre.x + leftNnxt.x) * 0.5f;
						wleft.y = (leftPpre.y + leftNnxt.y) * 0.5f;
						wleft.z = (leftPpre.z + leftNnxt.z) * 0.5f;
						wright.x = (rightPpre.x + rightNnxt.x) * 0.5f;
						wright.y = (rightPpre.y + rightNnxt.y) * 0.5f;
						wright.z = (rightPpre.z + rightNnxt.z) * 0.5f;

						while (lengthCurrent < lengthLeft){
							vn = (lengthCurrent - lengthPreLeft) / (lengthLeft - lengthPreLeft);
							vr = (lengthCurrent - lengthPreLeft) / (lengthLeft - lengthPreLeft);
							
							vr2 = vr * vr;
							vr3 = vr2 * vr;
							ivr = 1.0f - vr;
							ivr2 = ivr * ivr;
							ivr3 = ivr2 * ivr;

							// Cubic Bernstein weights; at vr 0.5 they are 0.125, 0.375, 0.375 and
							// 0.125 for the start, nxt, ppre and the end.
							b1 = 3.0f * ivr2 * vr;
							b2 = 3.0f * ivr * vr2;
							vertexLeft.x = ivr3 * vleft.x + b1 * leftNxt.x + b2 * leftPpre.x + vr3 * wleft.x;
							vertexLeft.y = ivr3 * vleft.y + b1 * leftNxt.y + b2 * leftPpre.y + vr3 * wleft.y;
							vertexLeft.z = ivr3 * vleft.z + b1 * leftNxt.z + b2 * leftPpre.z + vr3 * wleft.z;

							vertexRight.x = ivr3 * vright.x + b1 * rightNxt.x + b2 * rightPpre.x + vr3 * wright.x;
							vertexRight.y = ivr3 * vright.y + b1 * rightNxt.y + b2 * rightPpre.y + vr3 * wright.y;
							vertexRight.z = ivr3 * vright.z + b1 * rightNxt.z + b2 * rightPpre.z + vr3 * wright.z;

							// The gradient position interpolates between the ages of the curve's
							// two end midpoints, in units of m_Time.
							preTime = (trailList_[pre].time_ + trailList_[nxt].time_) * 0.5f;
							nextTime = (trailList_[ppre].time_ + trailList_[nnxt].time_) * 0.5f;
							v = (activeTime_ - preTime * (1.0f - vn) - nextTime * vn) / m_Time;

							upNxt = v_positionUpList[nxt];
							upPpre = v_positionUpList[ppre];
							ivn = 1.0f - vn;
							normal.x = upNxt.x * ivn + upPpre.x * vn;
							normal.y = upNxt.y * ivn + upPpre.y * vn;
							normal.z = upNxt.z * ivn + upPpre.z * vn;

							visible = trailList_[nxt].isVisible;
							visible2 = trailList_[ppre].isVisible;
							// Pairs beyond the vertex budget are dropped. Alpha blends between the
							// visibility of nxt and ppre, and gradient colours are converted from
							// gamma to linear space before being stored.
							if (segmentVertexIndex < verticesNumberMax_){
								color = m_Color.Evaluate(v);
								color.r = Mathf.GammaToLinearSpace(color.r);
								color.g = Mathf.GammaToLinearSpace(color.g);
								color.b = Mathf.GammaToLinearSpace(color.b);
								color.a *= visible * ivn + visible2 * vn;
								vertices[segmentVertexIndex] = vertexLeft;
								normals[segmentVertexIndex] = normal;
								colors[segmentVertexIndex] = color;
								++segmentVertexIndex;

								vertices[segmentVertexIndex] = vertexRight;
								normals[segmentVertexIndex] = normal;
								colors[segmentVertexIndex] = color;
								++segmentVertexIndex;
							}

							lengthCurrent = lengthCurrent + m_MinVertexDistance;
						}
					}
				}
				if (segmentVertexIndex > 0){
					lastVertexPosition = vertices[segmentVertexIndex - 1];
				}
				// The budget fills from the newest end, so once it is full the remaining older
				// samples are not meshed.
				if (segmentVertexIndex >= verticesNumberMax_){
					break;
				}
			}
		}

		// A pair that is transparent, along with its previous neighbour and either its next
		// neighbour or the end, gets its left vertex moved onto its right one, giving zero-area
		// quads. With fewer than three pairs, every pair is collapsed and nothing shows.
		if (segmentVertexIndex >= 6){
			for(int i = 2; i < segmentVertexIndex; i+=2){
				if(colors[i].a==0.0f && colors[i-2].a==0.0f){
					if(i+2 >= segmentVertexIndex || colors[i+2].a == 0.0f){
						vertices[i] = vertices[i + 1];
					}
				}
			}
		}else{
			for(int i = 0; i < segmentVertexIndex ; i +=2){
				vertices[i] = vertices[i + 1];
			}
		}
		
		// Scans vertex pairs for runs with alpha above zero. A run longer than two pairs gets V
		// spread from 0 to 1; for example, left indices 10 to 20 (six pairs) step by 2/10 = 0.2. A
		// run of exactly two pairs is collapsed to zero width.
		int visibleStart = -1;
		int visibleEnd = -1;

		for(int i = 0; i < segmentVertexIndex; i += 2){
			if(colors[i].a > 0.0f){
				if(visibleStart < 0){
					visibleStart = i;
				}
				visibleEnd = i;
			}else if (visibleStart >= 0 && visibleEnd > visibleStart) {
				if (visibleEnd - visibleStart > 2) {
					float vs = 2.0f / (visibleEnd - visibleStart);
					v = 0;
					for(int x = visibleStart; x<= visibleEnd; x+=2){
						uvs[x].y = v;
						uvs[x + 1].y = v;
						v = v + vs;
					}
				}else{
					for(int x = visibleStart; x <= visibleEnd; x+= 2){ 
						vertices[x] = vertices[x + 1];
					}
				}
				visibleStart = -1;
			}
		}

		// A run that reaches the last written pair is closed here in the same way.
		if(visibleStart >= 0 && visibleEnd > visibleStart){
			if(visibleEnd - visibleStart > 2){
				float vs = 2.0f / (visibleEnd - visibleStart);
				v = 0;
				for(int x = visibleStart; x<=visibleEnd; x+=2){
					uvs[x].y = v;
					uvs[x + 1].y = v;
					v = v + vs;
				}
			}else {
				for(int x = visibleStart; x <= visibleEnd; x+= 2){
					vertices[x] = vertices[x + 1];
				}
			}
		}

		// Everything after the last visible pair is folded onto that pair's right vertex.
		if(visibleEnd >= 0){
			lastVertexPosition = vertices[visibleEnd + 1];
			for(int i = visibleEnd + 2; i < segmentVertexIndex; ++i){
				vertices[i] = lastVertexPosition;
			}
		}

		// Unused slots up to verticesNumberMax_ collapse onto one point, so their triangles from
		// the fixed index list have no area.
		for(int i = segmentVertexIndex; i < verticesNumberMax_; ++i){
			vertices[i] = lastVertexPosition;
		}
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.uv = uvs;
		mesh.colors = colors;

		// Bounds are recomputed because vertices move every frame; stale bounds could make the
		// renderer cull the trail.
		mesh.RecalculateBounds();
	}
}
