/*
 * Builds a hanging chain at Start by placing copies of linkPrefab end to end along the polyline
 * verts. Each link is rotated along its span and hinged to the previous link; the first link is
 * hinged to startAnchoredObject, and endAnchoredObject is connected to the last. Links are created
 * under this object's parent and positioned with localPosition, so verts are read in the parent's
 * space. The links stay unsimulated until SetActive(true), and SetActive(false) freezes them
 * again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Scripting;
using UnityEngine.Tilemaps;
using System.Linq;

public class ChainSpawner : MonoBehaviour
{
    public ChainLink linkPrefab;
    public Vector2[] verts;
    public Rigidbody2D startAnchoredObject;

    public HingeJoint2D endAnchoredObject;

    /// <summary>
    /// Length covered by one link, taken from the prefab sprite's bounds.
    /// </summary>
    float spriteWidth;

    List<ChainLink> links = new List<ChainLink>();

    void Start()
    {
        spriteWidth = linkPrefab.sprite.bounds.size.x;

        // currentIndex is the segment being filled, and currentLength is the distance already used
        // along it from verts[currentIndex]. verts needs at least two points.
        int currentIndex = 0;
        float currentLength = 0;
        float lineLength = (verts[1] - verts[0]).magnitude;

        while (currentIndex < verts.Length - 1)
        {
            var startPoint = Vector2.MoveTowards(verts[currentIndex], verts[currentIndex + 1], currentLength);

            // Straight example: a segment of length 1.0 with spriteWidth 0.3 gets links over
            // 0–0.3, 0.3–0.6 and 0.6–0.9. Then 0.9 + 0.3 > 1.0 sends the loop into this branch.
            if (currentLength + spriteWidth > lineLength)
            {
                //If there are going to be more lines
                if (currentIndex < verts.Length - 2)
                {
                    //This is the angle at the corner, in radians
                    var theta = Vector2.Angle(verts[currentIndex] - verts[currentIndex + 1], verts[currentIndex + 2] - verts[currentIndex + 1]) * Mathf.Deg2Rad;

                    //This is a side - a known
                    var a = spriteWidth;

                    // Applies the law of sines to the leftover piece of this segment, the link
                    // length a and the corner angle theta. The result is the distance along the
                    // next segment where a corner-spanning link ends, and it becomes currentLength
                    // there.
                    var alpha = Mathf.Asin((lineLength - currentLength) * Mathf.Sin(theta) / a);

                    //this is the last angle
                    var gamma = Mathf.PI - theta - alpha;

                    //this is the side
                    currentLength = a * Mathf.Sin(gamma) / Mathf.Sin(theta);

                    var endPoint = Vector2.MoveTowards(verts[currentIndex + 1], verts[currentIndex + 2], currentLength);

                    SpawnLink(startPoint, endPoint);

                    lineLength = (verts[currentIndex + 2] - verts[currentIndex + 1]).magnitude;
                }

                // On the last segment, a leftover shorter than one link gets no link and the loop
                // ends.
                currentIndex++;
            }
            else
            {
                var endPoint = Vector2.MoveTowards(verts[currentIndex], verts[currentIndex + 1], currentLength + spriteWidth);

                SpawnLink(startPoint, endPoint);

                currentLength += spriteWidth;
            }
        }
        // At least one link must have been spawned, since Last throws on an empty list.
        endAnchoredObject.connectedBody = links.Last().hingeJoint.attachedRigidbody;

        // Links start with simulation off.
        SetActive (false);
    }

    void SpawnLink(Vector2 startPoint, Vector2 endPoint)
    {
        // Turns the link's right axis to point from startPoint to endPoint and centres the link
        // between the two points.
        var rot = Quaternion.FromToRotation(Vector3.right, endPoint - startPoint);
        var ang = rot.eulerAngles.z;

        links.Add(Instantiate(linkPrefab, transform.parent));
        links.Last().transform.localPosition = Vector2.Lerp(startPoint, endPoint, 0.5f);
        links.Last().transform.rotation = Quaternion.Euler(0, 0, ang);

        if (links.Count > 1)
        {
            links.Last().hingeJoint.connectedBody = links[links.Count - 2].hingeJoint.attachedRigidbody;
        }
        else
        {
            links[0].hingeJoint.connectedBody = startAnchoredObject;
        }

        // The anchor sits half a link back along the link's own x axis, at the end facing the
        // previous link, so neighbouring links pivot at their shared ends.
        links.Last().hingeJoint.anchor = -Vector2.right * (spriteWidth / 2);
    }

    public void SetActive(bool _active)
    {
        for (int i = 0; i < links.Count; i++)
        {
            links[i].hingeJoint.attachedRigidbody.simulated = _active;
        }
    }

    void OnDrawGizmos()
    {
        if (verts == null)
            return;

        Gizmos.color = Color.magenta;
        for (int i = 0; i < verts.Length - 1; i++)
        {
            Gizmos.DrawLine(verts[i], verts[i + 1]);
        }
    }
}
