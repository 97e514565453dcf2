/*
 * Drives a left and right eye camera around a center camera, and switches every active
 * StereoObjectJS between anaglyph and normal shaders. Awake restores the mode saved under the
 * PlayerPrefs key "stereoMode" (0 normal, 1 red/cyan, 2 magenta/green). Each LateUpdate places the
 * eye cameras and aims them at a shared focus point. The cameras, object shaders and saved key are
 * only retuned when StereoMode differs from OldStereoMode. Because OldStereoMode starts false, a
 * stereo mode restored in Awake takes effect on the first LateUpdate.
 */
using System;

using UnityEngine;

[Serializable]
public class StereoManagerJS : MonoBehaviour
{
    public Camera Left;
    public Camera Right;
    public Camera Center;
    /// <summary>
    /// Local x offset of each eye camera, so the two sit twice this apart: 0.04 with the default.
    /// </summary>
    public float Eyesdistance = 0.02f;
    /// <summary>
    /// Distance ahead of the center camera where both eye views converge.
    /// </summary>
    public float focal = 1.312f;
    public stereoColor StereoScopicColor;
    public bool StereoMode;
    /// <summary>
    /// Last mode applied; comparing against it keeps the retuning to one frame per change.
    /// </summary>
    private bool OldStereoMode;
    private StereoObjectJS[] StObjects;

    public virtual void Awake()
    {
        // A missing key reads as 0, which keeps the inspector values.
        int color = PlayerPrefs.GetInt("stereoMode");
        if (color == 1)
        {
            this.StereoScopicColor = stereoColor.RedCyan;
            this.StereoMode = true;
        }
        else if (color == 2)
        {
            this.StereoScopicColor = stereoColor.MagentaGreen;
            this.StereoMode = true;
        }
    }

    public virtual void LateUpdate()
    {
        this.Right.transform.localPosition = Vector3.right * this.Eyesdistance;
        this.Left.transform.localPosition = -Vector3.right * this.Eyesdistance;
        // Both eyes look at one point, focal units along the center camera's forward direction.
        this.Right.transform.LookAt(this.Center.transform.position + this.Center.transform.TransformDirection(Vector3.forward) * this.focal);
        this.Left.transform.LookAt(this.Center.transform.position + this.Center.transform.TransformDirection(Vector3.forward) * this.focal);

        if (this.StereoMode != this.OldStereoMode)
        {
            this.StObjects = UnityEngine.Object.FindObjectsOfType(typeof(StereoObjectJS)) as StereoObjectJS[];
            int len = this.StObjects.Length;
            // The body runs once even with no StereoObjectJS active, so the cameras, the saved mode
            // and OldStereoMode still follow the change.
            for (int i = 0; i < Mathf.Max(len, 1); i++)
            {
                if (this.StereoMode)
                {
                    if (this.StereoScopicColor == stereoColor.RedCyan)
                    {
                        if (i < len) this.StObjects[i].ToggletoStereoRedCyan();
                        PlayerPrefs.SetInt("stereoMode", 1);
                    }
                    else if (this.StereoScopicColor == stereoColor.MagentaGreen)
                    {
                        if (i < len) this.StObjects[i].ToggletoStereoGreenMagenta();
                        PlayerPrefs.SetInt("stereoMode", 2);
                    }
                    this.Left.enabled = true;
                    this.Right.enabled = true;
                    // A mask of 0 makes the center camera draw no layers while the eye cameras
                    // render.
                    this.Center.cullingMask = 0;
                    this.OldStereoMode = this.StereoMode;
                }
                if (!this.StereoMode)
                {
                    if (i < len) this.StObjects[i].ToggletoNormal();
                    this.Left.enabled = false;
                    this.Right.enabled = false;
                    // The center camera draws every layer except layer 9.
                    this.Center.cullingMask = ~(1 << 9);
                    this.OldStereoMode = this.StereoMode;

                    PlayerPrefs.SetInt("stereoMode", 0);
                }
            }
        }
    }

    public virtual void Main()
    {
    }
}
