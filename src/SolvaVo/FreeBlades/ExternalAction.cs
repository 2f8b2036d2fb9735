/*
 * Base component for interactive actions that ExternalActionUser objects can claim. Enabling and
 * disabling announce the instance through two static hooks, and disabling also releases all
 * occupants. Subclasses record claimers with AddOccupant and read them with GetOccupant. They
 * report progress to per-instance listeners through ActionExternal with one of the ACTION_EXTERNAL
 * codes, and use the protected helpers to move, rotate and switch physics on the first occupant's
 * game object; those helpers need an occupant to be present.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class ExternalAction : MonoBehaviour, IExternalAction
    {
        /// <summary>
        /// Event codes passed to actionExternal listeners as the first argument.
        /// </summary>
        public const int ACTION_EXTERNAL_INITIALIZE = 10;
        public const int ACTION_EXTERNAL_COMPLETED = 100;
        public const int ACTION_EXTERNAL_AVAILABLE_START = 200;
        public const int ACTION_EXTERNAL_AVAILABLE_STOP = 210;
        
        /// <summary>
        /// Static hooks shared by all actions, invoked with the instance on enable and disable.
        /// </summary>
        public static System.Action<IExternalAction> ActivateExternalAction;
        public static System.Action<IExternalAction> DeactivateExternalAction;

        private System.Action<int, ExternalActionUser> actionExternal;
        /// <summary>
        /// Capacity checked by AddOccupant; with the default of 1, a second claim fails until the
        /// first is released.
        /// </summary>
        public int maxOccupants = 1;
        
        protected List<ExternalActionUser> occupants = new List<ExternalActionUser>();

        public virtual bool StartExternalActionUsingInput(GameInput gameInput, ExternalActionUser externalActionUser)
        {
            return false;
        }

        public virtual bool CanBeUsedByUser(ExternalActionUser externalActionUser)
        {
            return false;
        }

        public virtual bool StartExternalAction(ExternalActionUser externalActionUser)
        {
            return false;
        }
        
        private void OnEnable()
        {
            // GameManager.Init runs before the static hook is invoked.
            GameManager.Init();
            if (ActivateExternalAction != null)
            {
                ActivateExternalAction(this);
            }
            OnEnableAction();
        }

        protected virtual void OnEnableAction()
        {
        }
        
        private void OnDisable()
        {
            if (DeactivateExternalAction != null)
            {
                DeactivateExternalAction(this);
            }
            // Releasing occupants on disable means a disabled action does not keep a user bound to
            // it.
            StopExternalAction();
            OnDisableAction();
        }

        protected virtual void OnDisableAction()
        {
        }
        
        protected bool AddOccupant(ExternalActionUser occupant)
        {
            // Destroyed users are purged first so they do not count against maxOccupants.
            // Duplicates are not checked, so one user can take two slots when capacity allows.
            RemoveDisabledOccupants();
            if (occupants.Count >= maxOccupants)
            {
                return false;
            }
            occupants.Add(occupant);
            return true;
        }

        protected ExternalActionUser GetOccupant(int occupantNumber = 0)
        {
            // Out-of-range indexes return null instead of throwing, so callers test for null.
            if (occupants.Count == 0 || occupantNumber >= occupants.Count)
            {
                return null;
            }
            return occupants[occupantNumber];
        }

        public virtual bool IsOccupant()
        {
            return GetOccupant() != null;
        }

        protected void RemoveDisabledOccupants()
        {
            // Walks backwards so RemoveAt does not shift entries not yet visited.
            for (int occupantId = occupants.Count - 1; occupantId >= 0; occupantId--)
            {
                // The cast lets Unity's overloaded equality recognise destroyed objects, which a
                // plain reference check would still see as non-null.
                if (occupants[occupantId] == null || (occupants[occupantId] is UnityEngine.Object unityObject && unityObject == null))
                {
                    occupants.RemoveAt(occupantId);
                }
            }
        }
        
        protected virtual void StopExternalAction()
        {
            // Each remaining occupant is told to stop before the list is cleared.
            for (int occupantId = 0; occupantId < occupants.Count; occupantId++)
            {
                if (occupants[occupantId] != null)
                {
                    occupants[occupantId].StopExternalAction(this);
                }
            }
            occupants.Clear();
        }

        public virtual void Activate()
        {
        }

        public virtual void Deactivate()
        {
        }

        public void ActionExternal(int actionType, ExternalActionUser externalActionUser)
        {
            if (actionExternal != null)
            {
                actionExternal(actionType, externalActionUser);
            }
        }

        public void RegisterActionExternal(System.Action<int, ExternalActionUser> _event)
        {
            // Removing before adding leaves one subscription even when the same delegate is
            // registered twice.
            actionExternal -= _event;
            actionExternal += _event;
        }

        public void UnregisterActionExternal(System.Action<int, ExternalActionUser> _event)
        {
            actionExternal -= _event;
        }

        protected GameCharacter GetGameCharacter()
        {
            // Needs an occupant to be present; the component returned may itself be null, and the
            // helpers below check for that.
            GameObject gameObject = GetOccupant().GetExternalGameObject();
            return gameObject.GetComponent<GameCharacter>();
        }

        protected void EnableRigidbody()
        {
            GameObject gameObject = GetOccupant().GetExternalGameObject();
            Rigidbody rigidbody = gameObject.GetComponent<Rigidbody>();
            if (rigidbody != null)
            {
                // Non-kinematic hands the body back to physics; DisableRigidbody sets it kinematic
                // so direct transform writes are not fought by the simulation.
                rigidbody.isKinematic = false;
            }
        }

        protected void DisableRigidbody()
        {
            GameObject gameObject = GetOccupant().GetExternalGameObject();
            Rigidbody rigidbody = gameObject.GetComponent<Rigidbody>();
            if (rigidbody != null)
            {
                rigidbody.isKinematic = true;
            }
        }

        protected void EnableGroundCollider()
        {
            GameCharacter gameCharacter = GetGameCharacter();
            if (gameCharacter != null)
            {
                gameCharacter.EnableWalkCollider();
            }
        }

        protected void DisableGroundCollider()
        {
            GameCharacter gameCharacter = GetGameCharacter();
            if (gameCharacter != null)
            {
                gameCharacter.DisableWalkCollider();
            }
        }

        protected void SetPosition(Vector3 position)
        {
            GameObject gameObject = GetOccupant().GetExternalGameObject();
            if (gameObject != null)
            {
                gameObject.transform.position = position;
            }
        }

        protected void SetPositionXZ(Vector3 position)
        {
            GameObject gameObject = GetOccupant().GetExternalGameObject();
            if (gameObject != null)
            {
                // Keeps the current height: a target of (3, 9, 4) with a current y of 1.2 ends at
                // (3, 1.2, 4).
                position.y = gameObject.transform.position.y;
                gameObject.transform.position = position;
            }
        }
 
        protected void SetRotation(Quaternion rotation)
        {
            GameCharacter gameCharacter = GetGameCharacter();
            if (gameCharacter != null)
            {
                gameCharacter.gameObject.transform.rotation = rotation;
                // Only the yaw goes to the target angle, while the transform receives the full
                // rotation.
                float rotationAngle = rotation.eulerAngles.y;
                gameCharacter.SetTargetGameTransformRotationAngle(rotationAngle);
                gameCharacter.ForceGameTransformRotationToTarget();
            }
        }

        protected void RefreshFacingDirection()
        {
            GameCharacter gameCharacter = GetGameCharacter();
            if (gameCharacter != null)
            {
                gameCharacter.RefreshFacingDirection();
            }
        }
    }
}
