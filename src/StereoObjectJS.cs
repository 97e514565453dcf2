/*
 * Gives an object and its clone complementary anaglyph filter shaders, or a normal shader, as
 * StereoManagerJS directs. Awake copies the object's material color to the clone so that both
 * filtered images match. When InstantiateObject is set, Awake also applies the saved PlayerPrefs
 * mode itself, because the manager only retunes objects when the mode changes.
 */
using System;

using UnityEngine;

[Serializable]
public class StereoObjectJS : MonoBehaviour
{
    public Shader Normal;
    public Shader Red;
    public Shader Cyan;
    public Shader Magenta;
    public Shader Green;
    public GameObject clone;
    private Color couleur;
    public bool InstantiateObject;

    public virtual void Awake()
    {
        this.couleur = this.GetComponent<Renderer>().material.color;
        this.clone.GetComponent<Renderer>().material.color = this.couleur;
        if (this.InstantiateObject)
            this.InstantiateObjectFu();
    }

    public virtual void ToggletoStereoGreenMagenta()
    {
        this.GetComponent<Renderer>().material.shader = this.Green;
        this.clone.GetComponent<Renderer>().material.shader = this.Magenta;
    }

    public virtual void ToggletoStereoRedCyan()
    {
        this.GetComponent<Renderer>().material.shader = this.Cyan;
        this.clone.GetComponent<Renderer>().material.shader = this.Red;
    }

    public virtual void ToggletoNormal()
    {
        // Only the main object goes back to normal; the clone keeps its last filter shader.
        this.GetComponent<Renderer>().material.shader = this.Normal;
    }

    public virtual void InstantiateObjectFu()
    {
        int stereoMode = PlayerPrefs.GetInt("stereoMode");
        if (stereoMode == 1)
            this.ToggletoStereoRedCyan();
        else if (stereoMode == 2)
            this.ToggletoStereoGreenMagenta();
    }

    public virtual void Main()
    {
    }
}
