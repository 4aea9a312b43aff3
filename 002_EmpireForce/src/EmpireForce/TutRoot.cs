using UnityEngine;

namespace EmpireForce {
    #region TutRoot

    /// <summary>
    /// The tutorial's root (XCGameManager.tutorialRoot): its tips, the welcome then TUT_TIP_01 to
    /// TUT_TIP_39, in turn from the player's saved step; a tap anywhere moves on, each step saved
    /// at once. After the last the player's tutorial is -1 and the mode ends.
    /// </summary>
    [AutoRecycle]
    public class TutRoot : MonoBehaviour {
		public const int LastTip = 39;

		// Wired in the scene.
		public UILabel m_Title;
		public UILabel m_Tip;
		public UILabel m_TapAnywhere;

		private bool mTouched;

		/// <summary>
		/// -2 means tutorial mode is off; any other value means it is on.
		/// </summary>
		static int			__sTutorialMode = -2;
		
		public static bool sTutorialMode {
            get { return __sTutorialMode != -2; }
            set {
				// Turning the mode on always resets the counter to 0, even if it was already on.
				if(value)
				    __sTutorialMode = 0;
				else
					__sTutorialMode = -2;
			}
        }
		
		public static void Clear() {
			__sTutorialMode = -2;
		}

		void OnEnable() {
			mTouched = Input.touchCount > 0;
			ShowTip();
		}

		// A tap: the finger is lifted.
		void Update() {
			bool touched = Input.touchCount > 0;
			if (mTouched && !touched)
				NextTip();
			mTouched = touched;
		}

		void ShowTip() {
			int step = XCPlayerManager.instance.Player.GetTutorial();
			m_Title.text = step == 0 ? COCLocalization.L.TUT_TIP_TITLE_WELCOME : "";
			m_Tip.text = step == 0 ? COCLocalization.L.TUT_TIP_WELCOME : COCLocalization.L.GetString("TUT_TIP_" + step.ToString("00"));
			m_TapAnywhere.text = COCLocalization.L.TUT_TIP_TAPANYWHERE;
		}

		void NextTip() {
			PlayerData player = XCPlayerManager.instance.Player;
			int step = player.GetTutorial() + 1;
			player.SetTutorial(step > LastTip ? -1 : step);
			EvtCmdCall cmds = new EvtCmdCall();
			if (cmds.setDataDurTutorial())
				WorseAgent.PushMessage(cmds);
			if (step > LastTip) {
				sTutorialMode = false;
				gameObject.SetActive(false);
				return;
			}
			ShowTip();
		}
    }

    #endregion
}
