/*
 * Each frame, sphere-casts from this camera toward a point 1.25 units above the player. If the
 * first hit on the layer mask is tagged ChangeTransparency, that object is marked for fading. The
 * first time an object is hit, its material is replaced by a copy of the shader graph template
 * that carries over its basic properties, and a ShaderObject is added to it. Later hits only
 * refresh that ShaderObject's fields. From then on the ShaderObject does the fading and restores
 * visibility itself.
 */
using UnityEngine;


public class ChangeTransparency : MonoBehaviour
{
    [SerializeField]
    private Transform _player;
    [SerializeField]
    private Material _shaderGraphMaterial;
    [SerializeField]
    private LayerMask _layerMask;

    public float radius;

    private void Update()
    {
        Vector3 direction = (_player.position + Vector3.up * 1.25f) - this.transform.position;
        // Draws only in the editor's scene view; the direction is scaled so the line runs past the
        // player.
        Debug.DrawRay(this.transform.position, direction * 1000, Color.red);
        // The direction is not normalized; SphereCast uses only its heading, with a range of 1000.
        if (Physics.SphereCast(this.transform.position, radius, direction, out RaycastHit hit, 1000f, _layerMask))
        {
            if (hit.transform.CompareTag("ChangeTransparency"))
            {
                Renderer renderer = hit.transform.GetComponent<Renderer>();

                // An existing ShaderObject shows that the object was already converted, so the
                // material is copied only once per object.
                if (renderer.TryGetComponent(out ShaderObject shaderObject))
                {
                    shaderObject.Camera = this.transform;
                    shaderObject.Player = _player;
                    shaderObject.IsPlayerNotVisible = true;
                    shaderObject.radius = radius;
                }
                else
                {
                    Material material = new Material(_shaderGraphMaterial);

                    // renderer.material returns the renderer's own material instance, which
                    // supplies the values to copy.
                    CopyBasicProperties(renderer.material, material);
                    renderer.material = material;

                    ShaderObject addedShaderObject = renderer.gameObject.AddComponent<ShaderObject>();
                    addedShaderObject.Camera = this.transform;
                    addedShaderObject.Player = _player;
                    addedShaderObject.IsPlayerNotVisible = true;
                    addedShaderObject.radius = radius;
                }
            }
        }
    }

    /// <summary>
    /// Copies the color, the main texture with its offset and scale, and a few float properties,
    /// each one only when both materials define it. Properties the shaders do not share are skipped
    /// without error. Both _Smoothness and _Glossiness are tried because shaders name this property
    /// differently.
    /// </summary>
    public static void CopyBasicProperties(Material source, Material destination)
    {
        if (source.HasProperty("_Color") && destination.HasProperty("_Color"))
            destination.SetColor("_Color", source.GetColor("_Color"));

        if (source.HasProperty("_MainTex") && destination.HasProperty("_MainTex"))
        {
            destination.SetTexture("_MainTex", source.GetTexture("_MainTex"));
            destination.SetTextureOffset("_MainTex", source.GetTextureOffset("_MainTex"));
            destination.SetTextureScale("_MainTex", source.GetTextureScale("_MainTex"));
        }

        if (source.HasProperty("_Metallic") && destination.HasProperty("_Metallic"))
            destination.SetFloat("_Metallic", source.GetFloat("_Metallic"));

        if (source.HasProperty("_Smoothness") && destination.HasProperty("_Smoothness"))
            destination.SetFloat("_Smoothness", source.GetFloat("_Smoothness"));

        if (source.HasProperty("_Glossiness") && destination.HasProperty("_Glossiness"))
            destination.SetFloat("_Glossiness", source.GetFloat("_Glossiness"));

        if (source.HasProperty("_Cutoff") && destination.HasProperty("_Cutoff"))
            destination.SetFloat("_Cutoff", source.GetFloat("_Cutoff"));
    }
}
