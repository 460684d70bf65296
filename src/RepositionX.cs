/*
 * When Reposition is set, scales the local x position at start by the screen aspect relative to
 * Reference_Aspect, then applies it after a short delay.
 */
using UnityEngine;

public class RepositionX : MonoBehaviour
{
    public float Reference_Aspect = 1.33333f;
        float screen_width, screen_height;
        Vector3 pos;
        public bool Reposition = false;
        void DelayRepos(){
            _transform.localPosition = pos;
        }
        Transform _transform;
        void Start()
        {
            _transform = transform;
            screen_width = Screen.width;
            screen_height = Screen.height;
            pos = _transform.localPosition;
            if (Reposition)
            {
                float _aspect = screen_width / screen_height;
                // For example, on a 16:9 screen (aspect 1.778) with x = 3: 1.778 * 3 / 1.333 ≈
                // 4.0.
                pos.x = _aspect * (pos.x / Reference_Aspect);
                Invoke("DelayRepos", 0.05f);

            }



        }
}
