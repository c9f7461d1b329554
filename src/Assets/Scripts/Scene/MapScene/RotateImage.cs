/*
 * Mirrors a UI element by turning it 180 degrees about world Y.
 */
using UnityEngine;

public class RotateImage : MonoBehaviour {
    public void RotIamge() {
        transform.GetComponent<RectTransform>().Rotate(0, 180, 0, Space.World);
    }
}
