/*
 * Empty Unity PropertyAttribute that marks a serialized field so a custom drawer can recognise it.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class BuffIdAttribute : PropertyAttribute
	{
        public BuffIdAttribute() : base()
        {

        }
	}
}
