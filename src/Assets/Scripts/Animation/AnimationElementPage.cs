/*
 * Builds one AnimationElement under Table for every entry in a list, forwards each element's click
 * to the AnimationView, then lays the table out and starts the draw queue.
 */
using UnityEngine;
using System.Collections;

public class AnimationElementPage : MonoBehaviour {
    
    public GameObject Table;
    public AnimationView view;
    
    private ArrayList elementGOList;
    
    public void showElement(ArrayList list) {
        elementGOList = new ArrayList();
        foreach (AnimationInfoVO vo in list) {
            GameObject loadRes = Resources.Load<GameObject>("UI/Animation/AnimationElement");
            GameObject element = NGUITools.AddChild(Table, loadRes);
            element.GetComponent<AnimationElement>().SetAnimationInfoVO(vo);
            
            UIEventListener.Get(element).onClick += OnElementClick;
            elementGOList.Add(element);
        }
        
        // Runs once after all elements are added, so each element has been queued before
        // startQueue begins.
        Table.GetComponent<UITable>().Reposition();
        Common.animation.startQueue();
    }
    
    void OnElementClick(GameObject go){
        view.OnElementClick(go);                
    }    
}
