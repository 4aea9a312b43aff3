using UnityEngine;

//파괴 스크립트
public class DestroyOnDisable : MonoBehaviour
{
    /// <summary>
    /// Any deactivation, including a parent's, destroys the whole GameObject.
    /// </summary>
    void OnDisable()
    {
        //파괴
        Destroy(this.gameObject);
    }
}
