/*
 * Test page that hooks the changeNpc and changeCloth buttons under UI Root, if present, to swap in
 * a random Spine NPC model or randomise the current model's clothing. currentModel is the state
 * both handlers share.
 */
using UnityEngine;
using Spine.Unity;
using Candy;

public class TestNpc: PBase
{

    public GameObject currentModel;

    void Start ()
    {

        GameObject changeNpcButton = SoltaRex.FindGameObjectByNameInAllChildren(GameObject.Find("UI Root"), "changeNpc");
        if (changeNpcButton)
        {
            changeNpcButton.AddComponent<NGUIEventDelegate>().OnSingleClick += OnSingleClickChangeNpc;
        }

        GameObject changeClothButton = SoltaRex.FindGameObjectByNameInAllChildren(GameObject.Find("UI Root"), "changeCloth");
        if (changeClothButton)
        {
            changeClothButton.AddComponent<NGUIEventDelegate>().OnSingleClick += OnSingleClickChangeCloth;
        }

        SetSceneTouchEnable (true);
    }

     

     private void OnSingleClickChangeCloth(NGUIEventDelegate sender)
    {
        if (currentModel)
        { 
            // Requires the model prefab to carry an NpcModel component.
            currentModel.GetComponent<NpcModel>().RandomChange();

        }
    }

    private void OnSingleClickChangeNpc(NGUIEventDelegate sender)
    {
        if (currentModel != null) {
            // The old model is destroyed before the new one is added, so these clicks leave at
            // most one model.
            Destroy (currentModel);
        }

        // Random.Range with ints excludes the upper bound, so ModelName values 1 to 7 are picked.
        string modelName = NpcBase.GetModelNameStr ((NpcBase.ModelName)Random.Range(1, 8));
        currentModel = NGUITools.AddChild(GameObject.Find("Panel") , (Resources.Load ("Spine/npc/Perfabs/" + modelName) as GameObject ));
        currentModel.transform.localScale = Vector3.one * 100;
        currentModel.transform.localPosition = new Vector3(0 , 0 , 0);
    }

    void Update ()
    {

    }

    protected override PageNumber GetPageNum()
    {
        return PageNumber.P001;
    }
}
