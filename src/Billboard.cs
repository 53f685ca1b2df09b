/*
 * Each frame sets this object's rotation to the main camera's rotation, multiplied by fixRotate.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    void Update()
    {
        Quaternion fixRotate = Quaternion.FromToRotation(new Vector3(0, 0, 1), Vector3.zero);
        transform.rotation = Camera.main.transform.rotation * fixRotate;//fixRotate影响最终方向
    }
}
