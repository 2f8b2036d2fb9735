/*
 * Holds the name text and recolours every listed graphic with the player's colour for one player
 * slot.
 */
using SolvaVo.Networking;
using SolvaVo.VirtualCamera;
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades.UI
{
	public class PlayerNameIndicator : MonoBehaviour
	{
		public void SetName(string Name)
		{
			this.HeroName.SetText(Name);
		}

		public void SetColor(Color color)
		{
			int i = 0;
			int count = this.colored.Length;
			while (i < count)
			{
				this.colored[i].color = color;
				i++;
			}
		}

		public int playerId;

		[Tooltip("imię gracza")]
		public TextMeshProWithOutline HeroName;

		[Tooltip("grafiki do pokolorowania na kolor gracza")]
		public Graphic[] colored;
	}
}
