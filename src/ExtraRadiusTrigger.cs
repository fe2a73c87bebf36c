/*
 * A wider trigger around a bullet that passes "Armature" overlaps to the parent BasicBulletTrigger
 * as extra-trigger hits. It does so only while no world collider or shield lies inside it.
 * Touching one turns the box off, and leaving it turns the box back on 0.5 seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExtraRadiusTrigger : MonoBehaviour {

	BasicBulletTrigger parentBulletTrigger;
	public BoxCollider thisCol;
	public List<GameObject> worldColliderObjects = new List<GameObject> ();

	void Start(){
		parentBulletTrigger = transform.parent.GetComponent<BasicBulletTrigger>();
	}

	void OnTriggerEnter(Collider other){
		if(other.gameObject.CompareTag("WorldCollider") || other.gameObject.CompareTag("Shield")){
			worldColliderObjects.Add (other.gameObject);
			thisCol.enabled = false;
		}
		if(other.gameObject.name == "Armature" && worldColliderObjects.Count == 0 && parentBulletTrigger){
			parentBulletTrigger.evalCollisionWithObject(other.gameObject, true, Vector3.zero);
		}
	}

	void OnTriggerExit(Collider other){
		if(other.gameObject.CompareTag("WorldCollider") || other.gameObject.CompareTag("Shield")){
			if(worldColliderObjects.IndexOf(other.gameObject) != -1){
				StartCoroutine(waitBeforeRemovingObject(other.gameObject));
			}
		}
	}

	/// <summary>
	/// Also stops any pending re-enable, so the box stays off after a reset.
	/// </summary>
	public void disableCollider(){
		thisCol.enabled = false;
		worldColliderObjects.Clear ();
		StopAllCoroutines();
	}
	
	IEnumerator waitBeforeRemovingObject(GameObject obj){
		yield return new WaitForSeconds(0.5f);
		thisCol.enabled = true;
		worldColliderObjects.Remove (obj);
	}
}
