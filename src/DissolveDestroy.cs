/*
 * Fades this object out by raising "_Dissolve_Amount" on the materials of its MeshRenderers, then
 * destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DissolveDestroy : MonoBehaviour
{
    public List<Material> skinnedMaterials = new List<Material>();

    public float dissolveRate = 0.0125f;
    public float refreshRate = 0.01f;

    public void Awake()
    {
        // GetComponentsInChildren includes this object itself, so every transform in the tree,
        // root included, must carry a MeshRenderer.
        foreach(Transform child in GetComponentsInChildren<Transform>())
        {
            skinnedMaterials.Add(child.gameObject.GetComponent<MeshRenderer>().material);
        }
        
        StartCoroutine("DissolveCo");
    }

    private IEnumerator DissolveCo()
    {
        float counter = 0;
        
        // Only the first material is checked; at 0.0125 per step the loop runs 80 steps, each
        // waiting at least refreshRate seconds.
        while(skinnedMaterials[0].GetFloat("_Dissolve_Amount") < 1)
        {
            counter += dissolveRate;

            for(int i = 0; i < skinnedMaterials.Count; i++)
            {
                skinnedMaterials[i].SetFloat("_Dissolve_Amount", counter);
            }

            yield return new WaitForSeconds(refreshRate);
        }
        Destroy(gameObject);

    }
}
