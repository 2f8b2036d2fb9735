/*
 * Menu view that fades its CanvasGroup as it shows and hides, and takes input only while it is the
 * top menu and not animating. Alpha is 1 minus progress, so a progress of 0.25 gives an alpha of
 * 0.75.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades{
	[RequireComponent(typeof(CanvasGroup))]
	public class StandardMenuView : CustomMenu{

		/// <summary>
		/// Filled on first use; RequireComponent makes sure a CanvasGroup is there to find.
		/// </summary>
		CanvasGroup canvasGroup_;
		protected CanvasGroup canvasGroup{
			get{
				if(canvasGroup_ == null){
					canvasGroup_ = GetComponent<CanvasGroup>();
				}

				return canvasGroup_;
			}
		}
		#region implemented abstract members of CustomMenu

		/// <summary>
		/// Moving the view to the last sibling draws it above its siblings. Input stays off until
		/// ShowMenuEnd calls AllowUpdate.
		/// </summary>
		public override void ShowMenuStart(){
			base.ShowMenuStart();
			
			transform.SetAsLastSibling();

			RefreshMenu();

			canvasGroup.interactable = false;
		}
		
		public override void ShowMenuProgress (float _progress){

			CanvasGroup _canvasGroup = canvasGroup; 
			if(_canvasGroup != null)
				canvasGroup.alpha = 1 - _progress;
		}

		public override void HideMenuProgress(float _progress){

			CanvasGroup _canvasGroup = canvasGroup; 
			if(_canvasGroup != null)
				canvasGroup.alpha = 1 - _progress;
		}

		public virtual void RefreshMenu(){

		}
			
		public override void ChangeTopMenu (bool IsTop){
			base.ChangeTopMenu(IsTop);

			AllowUpdate();
		}

		public override void HideMenuStart (){
			base.HideMenuStart();

			canvasGroup.interactable = false;
		}

		public override void ShowMenuEnd (){
			base.ShowMenuEnd();
			
			AllowUpdate();
		}

		public override void HideMenuEnd (){
			base.HideMenuEnd();

			AllowUpdate();
		}

		/// <summary>
		/// Writes interactable only when it differs from the wanted value, and returns the
		/// resulting value.
		/// </summary>
		public bool AllowUpdate (){

			if(IsAnimating || !isTopMenu()){
				
				if(canvasGroup.interactable){
					canvasGroup.interactable = false;
				}

			}else{

				if(!canvasGroup.interactable){
					canvasGroup.interactable = true;
				}
			}

			return canvasGroup.interactable;
		}
		#endregion
	}
}
