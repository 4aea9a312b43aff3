using UnityEngine;

namespace EmpireForce {
    #region TutRoot

    [AutoRecycle]
    public class TutRoot {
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
    }

    #endregion
}
