/*
 * Trigger volume that tells a gang or a guard post when another gang or post comes close. On
 * entry, a gang reports the gangs and guard posts it meets, while a post reports only gangs. A
 * gang in simple mode ignores every contact.
 */
using UnityEngine;

public class GangThreatBubble : MonoBehaviour {

    [HideInInspector]
    public GangGroup parentGang;
    [HideInInspector]
    public GuardPost parentPost;

    [HideInInspector]
    public Collider thisCollider;

    void Awake()
    {
        thisCollider = GetComponent<Collider>();
    }

    void OnTriggerEnter(Collider other)
    {
        // A bubble with neither a parent gang nor a parent post passes this check but reports
        // nothing.
        if (parentGang == null || !parentGang.simpleMode)
        {
            GangThreatBubble otherBubble = other.GetComponent<GangThreatBubble>();
            if (otherBubble != null)
            {
                if (parentGang != null)
                {
                    if (otherBubble.parentGang != null)
                    {
                        parentGang.gangMet(otherBubble.parentGang);
                    }
                    if (otherBubble.parentPost != null)
                    {
                        parentGang.guardPostMet(otherBubble.parentPost);
                    }
                }
                else if (parentPost)
                {
                    if (otherBubble.parentGang != null)
                    {
                        parentPost.gangMet(otherBubble.parentGang);
                    }
                }
            }
        }
    }
}
