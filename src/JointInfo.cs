/*
 * Keeps a rolling history of this transform's world position and speed. It also records the world
 * and local positions and speeds of each ancestor below the GameCharacter's transform. Each
 * LateUpdate finds the fastest recorded entry. Initialize runs once, called lazily from LateUpdate
 * as soon as parent is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SolvaVo.FreeBlades;

public class JointInfo : MonoBehaviour
{
	public GameCharacter parent;
	[Serializable]
	public class ParentInfo
	{
		public Vector3 position;
		/// <summary>
		/// Despite the name, distance stores a speed: the movement since the previous entry divided
		/// by deltaTime.
		/// </summary>
		public float distance;
		public Vector3 localPosition;
		public float localDistance;
	}

	[Serializable]
	public class Info
	{
		public Vector3 position;
		public float distance;

		public int paramLength;
		public int parentsLength;

		public ParentInfo[] parentsInfo;

		public Info(Vector3 position, float distance, int paramLength, int parentsLength)
		{
			this.position = position;
			this.distance = distance;
			this.paramLength = paramLength;
			this.parentsLength = parentsLength;
			parentsInfo = new ParentInfo[parentsLength];
			for (int i = 0; i < parentsLength; i++)
				parentsInfo[i] = new ParentInfo();
		}
	}

	public string[] parameters = new string[0];

	public List<Info> info = new List<Info>();

	public Transform[] parents = new Transform[0];

	const int infoMax = 100;

    public int maxMoveId;
    public float maxMove;

	bool intialized;
	void Initialize()
	{
		if (intialized || parent == null)
			return;
		var parentRigidbody = GetComponent<Rigidbody>();
		// This limits how fast physics pushes the body out of overlaps, to 0.1.
		if (parentRigidbody)
			parentRigidbody.maxDepenetrationVelocity = 0.1f;
		var root = parent.transform;
		var list = new List<Transform>();
		// The chain starts with this transform itself and stops before root. If root is not an
		// ancestor, the chain runs up to the scene root.
		for (var t = transform; t != null && t != root; t = t.parent)
		{
			list.Add(t);
		}
		parents = list.ToArray();
		intialized = true;
	}

	void LateUpdate()
	{
		if (parent == null)
			return;
		Initialize();
		// Removing one entry before adding keeps the list at no more than 101 entries.
		if (info.Count > infoMax)
			info.RemoveAt(0);

			var deltaTime = Time.deltaTime;
			var currentInfo = new Info(
				transform.position,
				info.Count == 0 ? 0 : (transform.position - info[info.Count - 1].position).magnitude / deltaTime,
					parameters.Length,
					parents.Length);
			for (int i = 0, parentCount = parents.Length; i < parentCount; i++)
			{
				currentInfo.parentsInfo[i].position = parents[i].position;
				currentInfo.parentsInfo[i].localPosition = parents[i].localPosition;
			}
			if (info.Count > 0)
			{
				var previousInfo = info[info.Count - 1];
				// Index i lines up with the previous entry because parents is built only once, so
				// every entry has the same ancestor order.
				for (int i = 0, parentCount = parents.Length; i < parentCount; i++)
				{
					currentInfo.parentsInfo[i].distance = (currentInfo.parentsInfo[i].position - previousInfo.parentsInfo[i].position).magnitude / deltaTime;
					currentInfo.parentsInfo[i].localDistance = (currentInfo.parentsInfo[i].localPosition - previousInfo.parentsInfo[i].localPosition).magnitude / deltaTime;
				}
			}
			info.Add(currentInfo);

        // The values are reset each frame and stay 0 with fewer than two entries. Distances [0, 2,
        // 5, 3] give maxMove 5 and maxMoveId 2. Because the comparison is strict, a tie keeps the
        // earlier index.
        maxMoveId = 0;
        maxMove = 0;
        var count = info.Count;
        if (count > 1)
        {
            for (int i = 0; i < count; i++)
            {
                var value = info[i].distance;
                if (maxMove < value)
                {
                    maxMove = value;
                    maxMoveId = i;
                }
            }
        }
	}
}
