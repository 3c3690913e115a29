/*
 * Fades the leaves, spawns flying branches and sometimes uproots a tree caught in a tornado.
 * enterTornado rolls for uprooting only when the tornado's category differs from the last one,
 * then restarts two coroutines. UpdateLeaves fades the leaf materials and finally swaps in a bare
 * billboard, while InstantiateBranches spawns physics branches. uprootTree hands the tree to its
 * StaticTornadoObject with ten times the mass, drops the billboard LOD and billboard, and removes
 * the Tree components.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StaticTornadoTree : MonoBehaviour
{
    bool isInsideTornado;
    Tornado lastTornado;
    float fadeTime = 6.0f;
    bool endCutoff;
    float fadeTimer;
    /// <summary>
    /// Base uprooting chance, multiplied by a factor for the tornado's category in enterTornado.
    /// </summary>
    float minUprootPercent = 0.25f;
    int maxBranches = 10;
    /// <summary>
    /// Never reset, so a tree spawns at most maxBranches branches over its whole lifetime.
    /// </summary>
    int currentBranches;
    bool willBeUproot;
    private AudioClip[] enterTornadoAudioClips = new AudioClip[] { };
    public MeshRenderer[] leavesRenderers;
    public BillboardAsset bareBillboard;
    public BillboardRenderer billboardRenderer;
    public ParticleSystem windyLeaves;
    private ParticleWindDirection particleWindDirection;
    private ParticleSystem.EmissionModule windyLeavesEM;
    private StaticTornadoObject staticTornadoObject;
    private bool isChangingAlpha = false;

    /// <summary>
    /// The wind particle script stays off until UpdateLeaves enables it, and the emission module is
    /// cached for toggling.
    /// </summary>
    void Start () {
        staticTornadoObject = GetComponent<StaticTornadoObject>();

        if (windyLeaves != null)
        {
            windyLeavesEM = windyLeaves.emission;
            particleWindDirection = windyLeaves.GetComponent<ParticleWindDirection>();
            particleWindDirection.enabled = false;
        }
    }

    /// <summary>
    /// Raises each leaf material's _Cutoff toward fadeTimer and never lowers it. Once a material's
    /// cutoff reaches 1, its colour alpha fades as 1 - fadeTimer instead. With fadeTime 6,
    /// fadeTimer reaches 1 after about 60 passes, roughly 6 seconds.
    /// </summary>
    IEnumerator UpdateLeaves () {

        while (!endCutoff && windyLeaves != null)
        {
            // uprootTree destroys the billboard, so a missing billboard ends the fade with the
            // particles turned off.
            if (billboardRenderer == null)
            {
                windyLeavesEM.enabled = false;
                particleWindDirection.enabled = false;
                endCutoff = true;
                yield break;
            }

            windyLeavesEM.enabled = true;
            particleWindDirection.enabled = true;

            // The loop waits 0.1 s, so each pass advances the fade by 0.1 s of fadeTime.
            fadeTimer += 0.1f / fadeTime;

            foreach (MeshRenderer mr in leavesRenderers)
            {
                foreach (Material mat in mr.materials)
                {
                    if (mat.name.Contains("Leaves") || mat.name.Contains("Fronds"))
                    {
                        float alpha = mat.GetFloat("_Cutoff");

                        if (alpha < 1)
                        {
                            mat.SetFloat("_Cutoff", (Mathf.Max(alpha, Mathf.Min(1f, fadeTimer))));
                        }
                        else
                        {
                            // Never cleared, so once any material has reached the alpha stage, the
                            // next time fadeTimer hits 1 the fade ends.
                            isChangingAlpha = true;
                            Color color = mat.GetColor("_Color");
                            color.a = Mathf.Min(1f, Mathf.Max(0f, 1f - fadeTimer));
                            mat.SetColor("_Color", color);
                        }
                    }
                }
            }

            if (fadeTimer >= 1f)
            {
                if (isChangingAlpha)
                {
                    windyLeavesEM.enabled = false;
                    particleWindDirection.enabled = false;
                    billboardRenderer.billboard = bareBillboard;
                    endCutoff = true;
                }
                else
                {
                    // No material was fading alpha yet, so the timer restarts and a second pass
                    // fades the colour alpha.
                    fadeTimer = 0f;
                }
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator InstantiateBranches ()
    {
        // Loops while the count is below maxBranches, so up to 10 branches spawn, one every 3–5
        // seconds.
        while (isInsideTornado && windyLeaves != null && currentBranches < maxBranches)
        {
            // Each branch spawns at the tree's position from GameController's branch prefabs and
            // is activated at once.
            GameObject branch = Instantiate(GameController.Instance.treeBranchPrefabs[Random.Range(0, GameController.Instance.treeBranchPrefabs.Length)], this.transform.position, Quaternion.identity);
            branch.GetComponent<StaticTornadoObject>().assignMass();
            branch.GetComponent<StaticTornadoObject>().activatePhysic();
            // Each axis is scaled by a random factor from 1 to 2.
            branch.transform.localScale = new Vector3(Random.Range(1f, 2f), Random.Range(1f, 2f), Random.Range(1f, 2f));

            currentBranches++;

            // A disabled tornado stops spawning after the current branch, even if exitTornado is
            // never called.
            if (lastTornado.state == Tornado.TornadoState.DISABLED)
            {
                isInsideTornado = false;
            }

            yield return new WaitForSeconds(Random.Range(3f, 5f));
        }
    }

    /// <summary>
    /// Example of the uproot chance: EF3 gives 0.25, EF4 gives 0.25 × 2 = 0.5 and EF5 gives 0.75,
    /// while EF0 to EF2 give 0 and never uproot. The roll is skipped when a tornado of the same
    /// category enters again, so a tree that survived one EF3 is not rolled again by another EF3.
    /// </summary>
    public void enterTornado (Tornado tornado) {
        if (!isInsideTornado)
        {
            isInsideTornado = true;
            // The leaf fade starts from zero on each new entry.
            fadeTimer = 0.0f;

            if (lastTornado == null || lastTornado.category != tornado.category)
            {
                float updatedUprootPercent = minUprootPercent;
                switch (tornado.category)
                {
                    case Tornado.TornadoCategory.EF0:
                        updatedUprootPercent *= 0f;
                        break;
                    case Tornado.TornadoCategory.EF1:
                        updatedUprootPercent *= 0f;
                        break;
                    case Tornado.TornadoCategory.EF2:
                        updatedUprootPercent *= 0f;
                        break;
                    case Tornado.TornadoCategory.EF3:
                        updatedUprootPercent *= 1f;
                        break;
                    case Tornado.TornadoCategory.EF4:
                        updatedUprootPercent *= 2f;
                        break;
                    case Tornado.TornadoCategory.EF5:
                        updatedUprootPercent *= 3f;
                        break;
                }

                updatedUprootPercent = Mathf.Min(1, updatedUprootPercent);

                willBeUproot = Random.value < updatedUprootPercent;

                if (willBeUproot && staticTornadoObject != null)
                {                    
                    uprootTree();
                }
            }

            lastTornado = tornado;

            // Coroutines still running from an earlier entry are stopped before they start again.
            StopCoroutine("UpdateLeaves");
            StopCoroutine("InstantiateBranches");
            StartCoroutine("UpdateLeaves");
            StartCoroutine("InstantiateBranches");
        }
    }

    /// <summary>
    /// assignMass draws a new mass before it is multiplied by 10, so a MEDIUM tree ends with 1510
    /// to 2500.
    /// </summary>
    public void uprootTree()
    {
        if (staticTornadoObject == null)
        {
            staticTornadoObject = GetComponent<StaticTornadoObject>();
        }

        if (staticTornadoObject != null)
        {
            staticTornadoObject.assignMass();
            staticTornadoObject.staticMass = staticTornadoObject.staticMass * 10;
            staticTornadoObject.activatePhysic();
        }

        LODGroup lodGroup = GetComponent<LODGroup>();

        // Expects an LODGroup. With four levels, the fourth (billboard) level is dropped and the
        // third level's renderers take over its screen-height threshold, so the mesh stays visible
        // down to where the billboard used to appear.
        if (lodGroup.GetLODs().Length == 4)
        {
            LOD[] newLODs = new LOD[3];
            newLODs[0] = lodGroup.GetLODs()[0];
            newLODs[1] = lodGroup.GetLODs()[1];

            LOD badBillboardLOD = lodGroup.GetLODs()[3];
            LOD newBillboardLOD = new LOD(badBillboardLOD.screenRelativeTransitionHeight, lodGroup.GetLODs()[2].renderers);

            newLODs[2] = newBillboardLOD;

            lodGroup.SetLODs(newLODs);
        }

        if (billboardRenderer != null)
        {
            Destroy(billboardRenderer.gameObject);
        }

        // Tree components in child objects are removed as well.
        Tree[] treeComponents = GetComponentsInChildren<Tree>();

        foreach (Tree tr in treeComponents)
        {
            Destroy(tr);
        }
    }

    /// <summary>
    /// Only clears the flag. A running InstantiateBranches stops at its next loop check, while
    /// UpdateLeaves keeps fading.
    /// </summary>
    public void exitTornado (Tornado tornado) {
        isInsideTornado = false;
    }
}
