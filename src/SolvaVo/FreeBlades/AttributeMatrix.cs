/*
 * MonoBehaviour holding nine integer RPG attributes, each shown in the inspector as a slider from
 * MIN to MAX. GetAttribute and SetAttribute reach a field by AttributeType through a switch.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Klasa dla tablicy atrybutów typu RPG
    /// </summary>
    public class AttributeMatrix : MonoBehaviour
    {
        /// <summary>
        /// Each member maps to the field of the same name in both switches; a new member needs a
        /// field and a case in each.
        /// </summary>
        public enum AttributeType
        {
            Strength,
            Dexterity,
            Intelligence,
            Health,
            Perception,
            Move,
            Aggression,
            Damage,
            Speed
        }
        
        /// <summary>
        /// Range limits only the inspector slider to 1..20; values written in code are not limited
        /// by it.
        /// </summary>
        [Range(MIN, MAX)]
        public int Strength = 1;
        
        [Range(MIN, MAX)]
        public int Dexterity = 1;
        
        [Range(MIN, MAX)]
        public int Intelligence = 1;
        
        [Range(MIN, MAX)]
        public int Health = 1;
        
        [Range(MIN, MAX)]
        public int Perception = 1;
        
        [Range(MIN, MAX)]
        public int Move = 1;
        
        [Range(MIN, MAX)]
        public int Aggression = 1;
        
        [Range(MIN, MAX)]
        public int Damage = 1;
        
        [Range(MIN, MAX)]
        public int Speed = 1;

        public int GetAttribute(AttributeType attributeType)
        {
            switch (attributeType)
            {
                case AttributeType.Strength: return Strength;
                case AttributeType.Dexterity: return Dexterity;
                case AttributeType.Intelligence: return Intelligence;
                case AttributeType.Health: return Health;
                case AttributeType.Perception: return Perception;
                case AttributeType.Move: return Move;
                case AttributeType.Aggression: return Aggression;
                case AttributeType.Damage: return Damage;
                case AttributeType.Speed: return Speed;
            }
            // An AttributeType value outside the nine members, such as one cast from an integer,
            // reads as MIN.
            return MIN;
        }
        
        /// <summary>
        /// The value is stored as given, without clamping to MIN..MAX, and an unknown type changes
        /// nothing.
        /// </summary>
        public void SetAttribute(AttributeType attributeType, int value)
        {
            switch (attributeType)
            {
                case AttributeType.Strength: Strength = value; break;
                case AttributeType.Dexterity: Dexterity = value; break;
                case AttributeType.Intelligence: Intelligence = value; break;
                case AttributeType.Health: Health = value; break;
                case AttributeType.Perception: Perception = value; break;
                case AttributeType.Move: Move = value; break;
                case AttributeType.Aggression: Aggression = value; break;
                case AttributeType.Damage: Damage = value; break;
                case AttributeType.Speed: Speed = value; break;
            }
        }

        /// <summary>
        /// These constants feed the Range attributes above, so changing them changes every slider's
        /// limits.
        /// </summary>
        public const int MIN = 1;
        public const int MAX = 20;
    }
}
