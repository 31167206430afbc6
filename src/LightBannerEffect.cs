/*
 * Cycles a light banner through three lit states, advancing every 0.1 seconds and showing only the
 * renderer at the current index on the front set, and also on the back set when one is given.
 */
using UnityEngine;

public class LightBannerEffect : MonoBehaviour {

    public GameObject[] frente;
    public GameObject[] verso;
    MeshRenderer[] frenteMesh;
    MeshRenderer[] VersoMesh;
    int indice;
    float timer;

	// Use this for initialization
	void Start () {

        frenteMesh = new MeshRenderer[frente.Length];
        VersoMesh = new MeshRenderer[verso.Length];

		for (int i = 0; i < frente.Length; i++)
        {
            frenteMesh[i] = frente[i].GetComponent<MeshRenderer>();
            // An empty back array is allowed; when it has entries it is read with the front
            // array's index, so it needs at least as many entries as the front.
            if (verso.Length > 0)
            {
                VersoMesh[i] = verso[i].GetComponent<MeshRenderer>();
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;
        if (timer > 0.1f)
        {
            indice += 1;
            // indice runs 0, 1, 2 and then wraps, so the front array needs at least three entries.
            if(indice > 2) {
                indice = 0;
            }
            SwitchLight();
            timer = 0;
        }
	}

    void SwitchLight()
    {
        for (int i = 0; i < frenteMesh.Length; i++)
        {
            frenteMesh[i].enabled = false;
            if (VersoMesh.Length > 0)
            {
                VersoMesh[i].enabled = false;
            }
        }

        frenteMesh[indice].enabled = true;

        if (VersoMesh.Length > 0)
        {
            VersoMesh[indice].enabled = true;
        }
    }
}
