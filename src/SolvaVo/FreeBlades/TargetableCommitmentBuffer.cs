using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Shared bookkeeping of the commitment buffers that sit on a target (a hero, a siege gate):
    /// which enemies attack it and which wait near it, split into the left side (smaller z, the
    /// side a character facing left looks at) and the right side (larger z).
    ///
    /// An enemy's own Commitment values are its aggression: it joins the attackers only while
    /// fewer than CommitmentAttack enemies already attack the target, or, to flank a side nobody
    /// attacks yet, while fewer than CommitmentAttack + CommitmentAttackSupport do. It joins the
    /// waiting ring while fewer than CommitmentWait enemies wait. An enemy without a Commitment
    /// component reports 0 for all three, so it never commits. The per-side maxima below bound
    /// the crowd whatever the enemies' aggression.
    ///
    /// Where the attack and wait places lie is the subclass's geometry (an arc around a character,
    /// bands along the faces of a rectangle); the search for a free place is shared here.
    /// </summary>
    public abstract class TargetableCommitmentBuffer : CommitmentBuffer
    {
        [Tooltip("Ilu przeciwników może jednocześnie atakować z jednej strony celu")]
        public int attackEnemiesPerSideMax = 2;
        [Tooltip("Ilu przeciwników może jednocześnie czekać z jednej strony celu")]
        public int waitEnemiesPerSideMax = 4;
        [Tooltip("Ile punktów po jednej stronie sprawdza szukanie wolnej pozycji")]
        public int positionSamples = 9;

        protected readonly List<ITargetable> attackEnemiesLeft = new List<ITargetable>();
        protected readonly List<ITargetable> attackEnemiesRight = new List<ITargetable>();
        protected readonly List<ITargetable> waitEnemiesLeft = new List<ITargetable>();
        protected readonly List<ITargetable> waitEnemiesRight = new List<ITargetable>();

        private ITargetable owner_;
        /// <summary>
        /// The target this buffer belongs to, found on the same GameObject.
        /// </summary>
        public ITargetable Owner
        {
            get
            {
                if (owner_ == null)
                    owner_ = GetComponent<ITargetable>();
                return owner_;
            }
        }

        public override void Reset()
        {
            attackEnemiesLeft.Clear();
            attackEnemiesRight.Clear();
            waitEnemiesLeft.Clear();
            waitEnemiesRight.Clear();
        }

        protected virtual void OnDisable()
        {
            Reset();
        }

        #region Attack / Wait enemies
        public override bool CanAddAttackEnemy(ITargetable newEnemy, out bool _canSetLeft, out bool _canSetRight)
        {
            Prune();
            _canSetLeft = false;
            _canSetRight = false;
            if (newEnemy == null)
                return false;

            // An enemy already attacking keeps its place on its side.
            if (attackEnemiesLeft.Contains(newEnemy)) { _canSetLeft = true; return true; }
            if (attackEnemiesRight.Contains(newEnemy)) { _canSetRight = true; return true; }

            int total = attackEnemiesLeft.Count + attackEnemiesRight.Count;
            int commitment = newEnemy.CommitmentAttack;
            int support = newEnemy.CommitmentAttackSupport;
            _canSetLeft = attackEnemiesLeft.Count < attackEnemiesPerSideMax
                && (total < commitment || (attackEnemiesLeft.Count == 0 && total < commitment + support));
            _canSetRight = attackEnemiesRight.Count < attackEnemiesPerSideMax
                && (total < commitment || (attackEnemiesRight.Count == 0 && total < commitment + support));
            return _canSetLeft || _canSetRight;
        }

        public override void AddAttackEnemy(ITargetable newEnemy)
        {
            if (newEnemy == null)
                return;
            RemoveFromAll(newEnemy);
            if (IsOnLeftSide(newEnemy))
                attackEnemiesLeft.Add(newEnemy);
            else
                attackEnemiesRight.Add(newEnemy);
        }

        public override void RemoveAttackEnemy(ITargetable _gameCharacter)
        {
            attackEnemiesLeft.Remove(_gameCharacter);
            attackEnemiesRight.Remove(_gameCharacter);
        }

        public override bool CanAddWaitEnemy(ITargetable newEnemy, out bool _canSetLeft, out bool _canSetRight)
        {
            Prune();
            _canSetLeft = false;
            _canSetRight = false;
            if (newEnemy == null)
                return false;

            if (waitEnemiesLeft.Contains(newEnemy)) { _canSetLeft = true; return true; }
            if (waitEnemiesRight.Contains(newEnemy)) { _canSetRight = true; return true; }

            int total = waitEnemiesLeft.Count + waitEnemiesRight.Count;
            bool committed = total < newEnemy.CommitmentWait;
            _canSetLeft = committed && waitEnemiesLeft.Count < waitEnemiesPerSideMax;
            _canSetRight = committed && waitEnemiesRight.Count < waitEnemiesPerSideMax;
            return _canSetLeft || _canSetRight;
        }

        public override void AddWaitEnemy(ITargetable newEnemy)
        {
            if (newEnemy == null)
                return;
            RemoveFromAll(newEnemy);
            if (IsOnLeftSide(newEnemy))
                waitEnemiesLeft.Add(newEnemy);
            else
                waitEnemiesRight.Add(newEnemy);
        }

        public override void RemoveWaitEnemy(ITargetable _gameCharacter)
        {
            waitEnemiesLeft.Remove(_gameCharacter);
            waitEnemiesRight.Remove(_gameCharacter);
        }

        private void RemoveFromAll(ITargetable enemy)
        {
            RemoveAttackEnemy(enemy);
            RemoveWaitEnemy(enemy);
        }

        /// <summary>
        /// Drops enemies that died, were destroyed or lost control, so they stop holding a place.
        /// </summary>
        protected void Prune()
        {
            Prune(attackEnemiesLeft);
            Prune(attackEnemiesRight);
            Prune(waitEnemiesLeft);
            Prune(waitEnemiesRight);
        }

        private static void Prune(List<ITargetable> list)
        {
            for (int i = list.Count - 1; i >= 0; i--)
            {
                ITargetable enemy = list[i];
                if (!GameManager.IsValid(enemy) || !enemy.IsActive() || !enemy.CanBeControlled())
                    list.RemoveAt(i);
            }
        }

        /// <summary>
        /// The side an enemy commits to is the side of the place its AI walks to, or, without an
        /// AI target, the side it stands on.
        /// </summary>
        protected bool IsOnLeftSide(ITargetable enemy)
        {
            return MovePosition(enemy).z < GetGroundPosition().z;
        }

        /// <summary> The place a character's AI walks to, or its ground position without an AI target. </summary>
        public static Vector3 MovePosition(ITargetable character)
        {
            Vector3 position = character.GetGroundPosition();
            AiController ai = character.AiController;
            if (ai != null && !ai.HasTargetNone())
                position = ai.GetPlayerTargetMovePosition();
            return position;
        }
        #endregion

        #region Areas
        public override bool IsInAttackArea(AiController gameEnemyAiController, Vector3 _targetPosition, Vector3 _targetGroundPosition, float _border)
        {
            return IsInArea(gameEnemyAiController, _targetGroundPosition, _border, false);
        }

        public override bool IsInWaitArea(AiController gameEnemyAiController, Vector3 _targetPosition, Vector3 _targetGroundPosition, float _border)
        {
            return IsInArea(gameEnemyAiController, _targetGroundPosition, _border, true);
        }

        public override bool CanSetAttackPosition(AiController gameEnemyAiController, ITargetable _gameCharacter, List<ITargetable> _collisionCharacters, float _distance, bool _forceNewPosition, bool _randomTargetWaitPosition, bool _preferFarPosition, out Vector3 _targetPosition, out Vector3 _targetRelativePosition, bool _canSetLeft, bool _canSetRight)
        {
            return FindPosition(gameEnemyAiController, _collisionCharacters, _distance, _forceNewPosition, _randomTargetWaitPosition, _preferFarPosition, out _targetPosition, out _targetRelativePosition, _canSetLeft, _canSetRight, false);
        }

        public override bool CanSetWaitPosition(AiController gameEnemyAiController, ITargetable _gameCharacter, List<ITargetable> _collisionCharacters, float _distance, bool _forceNewPosition, bool _randomTargetWaitPosition, bool _preferFarPosition, out Vector3 _targetPosition, out Vector3 _targetRelativePosition, bool _canSetLeft, bool _canSetRight)
        {
            return FindPosition(gameEnemyAiController, _collisionCharacters, _distance, _forceNewPosition, _randomTargetWaitPosition, _preferFarPosition, out _targetPosition, out _targetRelativePosition, _canSetLeft, _canSetRight, true);
        }

        /// <summary>
        /// Whether a ground position lies in the attack (wait false) or wait (wait true) area of
        /// this target for the given AI, widened by border on every side.
        /// </summary>
        protected abstract bool IsInArea(AiController ai, Vector3 groundPosition, float border, bool wait);

        /// <summary>
        /// A place on the given side: distance01 runs from the near edge (0) to the far edge (1)
        /// of the area, spread01 across it (0.5 is the middle).
        /// </summary>
        protected abstract Vector3 SamplePosition(AiController ai, bool left, float distance01, float spread01, bool wait);

        /// <summary>
        /// Keeps the AI's current place when it is already inside the area, on an allowed side
        /// and clear of the others (unless a new place is forced). Otherwise samples the side the
        /// AI stands on first, from the middle of the area outwards (or at random), at the middle
        /// of the band (or its far edge with preferFar), and takes the first place at least
        /// distance plus both radii away from every other character's place.
        /// </summary>
        protected bool FindPosition(AiController ai, List<ITargetable> collisionCharacters, float distance, bool forceNewPosition, bool randomPosition, bool preferFar, out Vector3 position, out Vector3 relativePosition, bool canSetLeft, bool canSetRight, bool wait)
        {
            Vector3 center = GetGroundPosition();
            position = Vector3.zero;
            relativePosition = Vector3.zero;
            if (ai == null || ai.GetPlayer() == null || (!canSetLeft && !canSetRight))
                return false;

            GameCharacter player = ai.GetPlayer();
            Vector3 current = player.GetGroundPosition();
            float radius = player.GetCharacterColliderRadius();
            bool currentLeft = current.z < center.z;

            if (!forceNewPosition && (currentLeft ? canSetLeft : canSetRight) && IsInArea(ai, current, 0f, wait) && IsPlaceFree(player, Owner, current, radius, collisionCharacters, distance))
            {
                position = current;
                relativePosition = position - center;
                return true;
            }

            int samples = Mathf.Max(1, positionSamples);
            for (int s = 0; s < 2; s++)
            {
                bool left = s == 0 ? currentLeft : !currentLeft;
                if (left ? !canSetLeft : !canSetRight)
                    continue;
                for (int k = 0; k < samples; k++)
                {
                    float spread;
                    float distance01;
                    if (randomPosition)
                    {
                        spread = Random.value;
                        distance01 = preferFar ? 1f : Random.value;
                    }
                    else
                    {
                        // 0.5, then alternately above and below it: 0.5, 0.625, 0.375, 0.75 ...
                        int step = (k + 1) / 2;
                        float offset = step * 0.5f / Mathf.Max(1, samples / 2);
                        spread = Mathf.Clamp01(0.5f + ((k & 1) == 1 ? offset : -offset));
                        distance01 = preferFar ? 1f : 0.5f;
                    }
                    Vector3 candidate = SamplePosition(ai, left, distance01, spread, wait);
                    if (IsPlaceFree(player, Owner, candidate, radius, collisionCharacters, distance))
                    {
                        position = candidate;
                        relativePosition = position - center;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Free when no other character (nor the place its AI walks to) is closer on the ground
        /// plane than distance plus both collider radii (self and owner, if given, do not count).
        /// </summary>
        public static bool IsPlaceFree(ITargetable self, ITargetable owner, Vector3 place, float radius, List<ITargetable> collisionCharacters, float distance)
        {
            if (collisionCharacters == null)
                return true;
            for (int i = 0; i < collisionCharacters.Count; i++)
            {
                ITargetable other = collisionCharacters[i];
                if (other == null || ReferenceEquals(other, self) || ReferenceEquals(other, owner))
                    continue;
                Vector3 offset = MovePosition(other) - place;
                offset.y = 0f;
                float minimum = distance + radius + other.GetCharacterColliderRadius();
                if (offset.sqrMagnitude < minimum * minimum)
                    return false;
            }
            return true;
        }
        #endregion

        #region Owner
        public override Vector3 GetPosition()
        {
            return Owner != null ? Owner.gameObject.transform.position : transform.position;
        }

        public override Vector3 GetCenterPosition()
        {
            return Owner != null ? Owner.GetCenterPosition() : transform.position;
        }

        public override Vector3 GetGroundPosition()
        {
            return Owner != null ? Owner.GetGroundPosition() : transform.position;
        }

        public override bool IsEnemy(IFactionMember _factionMember)
        {
            return Owner != null && Owner.IsEnemy(_factionMember);
        }

        public override Vector3 CharacterColliderCenter()
        {
            return Owner != null ? Owner.GetCharacterColliderCenter() : transform.position;
        }

        public override Vector3 GetVelocity()
        {
            return Owner != null ? Owner.GetVelocity() : Vector3.zero;
        }

        protected float OwnerRadius()
        {
            return Owner != null ? Owner.GetCharacterColliderRadius() : 0f;
        }
        #endregion
    }
}
