using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

/// <summary>
/// Shared helpers: coroutines to pass to StartCoroutine, maths, list and transform extensions.
/// </summary>
public static class EdUtils
{
    #region Coroutines
    public static IEnumerator Delay(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    public static IEnumerator NextFrame(Action action)
    {
        yield return null;
        action();
    }

    public static IEnumerator DelayFrames(int frames, Action action)
    {
        for (int i = 0; i < frames; i++)
        {
            yield return null;
        }
        action();
    }

    /// <summary>
    /// Runs action once condition holds; a condition that already holds runs it at once. After
    /// timeout seconds of waiting the action is dropped.
    /// </summary>
    public static IEnumerator WaitForCondition(Func<bool> condition, Action action, float timeout = Mathf.Infinity)
    {
        float elapsed = 0;
        while (!condition())
        {
            if (elapsed >= timeout)
            {
                yield break;
            }
            yield return null;
            elapsed += Time.deltaTime;
        }
        action();
    }

    /// <summary>
    /// Runs action once condition holds or maxSeconds have passed, whichever comes first.
    /// </summary>
    public static IEnumerator WaitForConditionForDuration(Func<bool> condition, float maxSeconds, Action action)
    {
        float elapsed = 0;
        while (!condition() && elapsed < maxSeconds)
        {
            yield return null;
            elapsed += Time.deltaTime;
        }
        action();
    }

    /// <summary>
    /// Each frame: once condition holds runs done and stops, otherwise runs repeat.
    /// </summary>
    public static IEnumerator RepeatTilCondition(Func<bool> condition, Action repeat, Action done)
    {
        while (!condition())
        {
            repeat();
            yield return null;
        }
        done();
    }

    /// <summary>
    /// Calls t0to1 every frame with the fraction of duration passed (1 down to 0 when reversed),
    /// ending on exactly 1 (or 0), then done. A duration of 0 finishes without waiting a frame.
    /// </summary>
    public static IEnumerator TimerLoop(float duration, Action<float> t0to1, Action done = null, bool reverse = false, bool unscaled = false)
    {
        float elapsed = 0;
        while (elapsed < duration)
        {
            t0to1(reverse ? 1 - elapsed / duration : elapsed / duration);
            yield return null;
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        }
        t0to1(reverse ? 0 : 1);
        done?.Invoke();
    }

    public static IEnumerator TimerLoop(float duration, Action<float> t0to1, bool reverse, bool unscaled = false)
    {
        return TimerLoop(duration, t0to1, null, reverse, unscaled);
    }

    /// <summary>
    /// TimerLoop that jumps to its end as soon as cancel returns true.
    /// </summary>
    public static IEnumerator TimerLoopCancellable(float duration, Func<bool> cancel, Action<float> t0to1)
    {
        float elapsed = 0;
        while (elapsed < duration && !cancel())
        {
            t0to1(elapsed / duration);
            yield return null;
            elapsed += Time.deltaTime;
        }
        t0to1(1);
    }
    #endregion

    #region Maths
    public static float RandomSign => Random.Range(0, 2) == 0 ? -1f : 1f;

    /// <summary>
    /// Rotates v anticlockwise by degrees.
    /// </summary>
    public static Vector2 Rotated(Vector2 v, float degrees)
    {
        float rad = degrees * Mathf.PI / 180f;
        float sin = Mathf.Sin(rad);
        float cos = Mathf.Cos(rad);
        return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
    }

    /// <summary>
    /// Point at t on the cubic Bezier curve through the four control points.
    /// </summary>
    public static Vector3 GetBezierPoint(Vector3[] points, float t)
    {
        float u = 1 - t;
        return u * u * u * points[0] + 3 * u * u * t * points[1] + 3 * u * t * t * points[2] + t * t * t * points[3];
    }

    public static Vector2 NearestPointOnFiniteLine(Vector2 point, Vector2 start, Vector2 end)
    {
        Vector2 line = end - start;
        float length = line.magnitude;
        if (length == 0)
        {
            return start;
        }
        line /= length;
        Vector2 toPoint = point - start;
        float d = Mathf.Clamp(toPoint.x * line.x + toPoint.y * line.y, 0, length);
        return start + line * d;
    }

    /// <summary>
    /// a divided by b per component, e.g. (1, 1, 1) by a parent's lossy scale undoes that scale.
    /// </summary>
    public static Vector3 InverseScale(this Vector3 a, Vector3 b)
    {
        return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }

    public static Color SetAlpha(Color color, float alpha)
    {
        color.a = alpha;
        return color;
    }

    public static Vector3 Average(List<Vector3> points)
    {
        Vector3 sum = Vector3.zero;
        for (int i = 0; i < points.Count; i++)
        {
            sum += points[i];
        }
        return sum / points.Count;
    }

    public static Vector2 Average(this List<Vector2> points)
    {
        Vector2 sum = Vector2.zero;
        for (int i = 0; i < points.Count; i++)
        {
            sum += points[i];
        }
        return sum / points.Count;
    }

    public static Vector2 GetRandomPointInside(Rect rect)
    {
        return new Vector2(Random.Range(rect.xMin, rect.xMax), Random.Range(rect.yMin, rect.yMax));
    }

    public static Vector2 FindClosest(this Vector2[] points, Vector2 target)
    {
        Vector2 closest = points[0];
        float minDist = Mathf.Infinity;
        for (int i = 0; i < points.Length; i++)
        {
            float dist = (points[i] - target).sqrMagnitude;
            if (dist < minDist)
            {
                minDist = dist;
                closest = points[i];
            }
        }
        return closest;
    }

    /// <summary>
    /// Truncates each component towards zero.
    /// </summary>
    public static Vector2Int ToVec2Int(this Vector2 v)
    {
        return new Vector2Int((int)v.x, (int)v.y);
    }

    public static Vector2 SetX(this Vector2 v, float x)
    {
        v.x = x;
        return v;
    }

    public static Vector2 SetY(this Vector2 v, float y)
    {
        v.y = y;
        return v;
    }

    public static Vector3 SetZ(this Vector3 v, float z)
    {
        v.z = z;
        return v;
    }

    public static Vector3 AddX(this Vector3 v, float x)
    {
        v.x += x;
        return v;
    }

    public static Vector3 AddY(this Vector3 v, float y)
    {
        v.y += y;
        return v;
    }
    #endregion

    #region Lists
    /// <summary>
    /// Shuffles list in place and returns it.
    /// </summary>
    public static List<T> Shuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
        return list;
    }

    /// <summary>
    /// A shuffled copy; the array itself is left as it is.
    /// </summary>
    public static T[] Shuffled<T>(this T[] array)
    {
        return Shuffle(new List<T>(array)).ToArray();
    }

    public static T GetRandom<T>(this T[] array)
    {
        return array[GetRandomIndex(array)];
    }

    public static int GetRandomIndex<T>(this T[] array)
    {
        return Random.Range(0, array.Length);
    }

    /// <summary>
    /// Picks one item with chance proportional to its Probability.
    /// </summary>
    public static T GetWeightedRandomItem<T>(this List<T> items) where T : IProbabilityItem
    {
        return items[GetWeightedRandomIndex(items)];
    }

    /// <summary>
    /// The items (only those predicate accepts, when given) in a random order where each next item
    /// is drawn from the rest with chance proportional to its Probability.
    /// </summary>
    public static List<T> WeightedShuffled<T>(this T[] items, Func<T, bool> predicate = null) where T : IProbabilityItem
    {
        var remaining = new List<T>();
        for (int i = 0; i < items.Length; i++)
        {
            if (predicate == null || predicate(items[i]))
            {
                remaining.Add(items[i]);
            }
        }
        var result = new List<T>(remaining.Count);
        while (remaining.Count > 0)
        {
            int index = GetWeightedRandomIndex(remaining);
            result.Add(remaining[index]);
            remaining.RemoveAt(index);
        }
        return result;
    }

    private static int GetWeightedRandomIndex<T>(List<T> items) where T : IProbabilityItem
    {
        float total = 0;
        for (int i = 0; i < items.Count; i++)
        {
            total += items[i].Probability;
        }
        float pick = Random.Range(0f, total);
        for (int i = 0; i < items.Count; i++)
        {
            pick -= items[i].Probability;
            if (pick < 0)
            {
                return i;
            }
        }
        return items.Count - 1;
    }

    public static T Last<T>(this IList<T> list)
    {
        return list[list.Count - 1];
    }

    public static T SecondLast<T>(this IList<T> list)
    {
        return list[list.Count - 2];
    }

    /// <summary>
    /// Makes list hold the same items as other.
    /// </summary>
    public static void CopyFrom<T>(this List<T> list, List<T> other)
    {
        list.Clear();
        list.AddRange(other);
    }

    /// <summary>
    /// Moves the items from index on out of list into other, replacing what other held.
    /// </summary>
    public static void SplitInto<T>(this List<T> list, int index, List<T> other)
    {
        other.Clear();
        for (int i = index; i < list.Count; i++)
        {
            other.Add(list[i]);
        }
        list.RemoveRange(index, list.Count - index);
    }
    public static void AddOrUpdate<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
        dictionary[key] = value;
    }
    #endregion

    #region Transforms and objects
    public static RectTransform AsRecTransform(this Component component)
    {
        return (RectTransform)component.transform;
    }

    /// <summary>
    /// Bottom-left corner of rt measured from the bottom-left corner of other, in other's rect
    /// units.
    /// </summary>
    public static Vector2 GetRelativePositionTo(this RectTransform rt, RectTransform other)
    {
        var corners = new Vector3[4];
        var otherCorners = new Vector3[4];
        rt.GetWorldCorners(corners);
        other.GetWorldCorners(otherCorners);
        Vector2 offset = corners[0] - otherCorners[0];
        Vector2 otherWorldSize = otherCorners[2] - otherCorners[0];
        return new Vector2(offset.x / otherWorldSize.x * other.rect.width, offset.y / otherWorldSize.y * other.rect.height);
    }

    public static void SetLayerRecursive(this GameObject gameObject, int layer)
    {
        gameObject.layer = layer;
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            SetLayerRecursive(gameObject.transform.GetChild(i).gameObject, layer);
        }
    }

    public static bool IsPointerOverUI()
    {
        return EventSystem.current.IsPointerOverGameObject();
    }

    /// <summary>
    /// Plays the state now when the animator's object is active, otherwise as soon as it is,
    /// waiting in a coroutine on host.
    /// </summary>
    public static void PlayWhenEnabled(this Animator animator, string state, MonoBehaviour host)
    {
        PlayWhenEnabled(animator, host, () => animator.Play(state));
    }

    public static void PlayWhenEnabled(this Animator animator, string state, MonoBehaviour host, int layer, float normalizedTime)
    {
        PlayWhenEnabled(animator, host, () => animator.Play(state, layer, normalizedTime));
    }

    private static void PlayWhenEnabled(Animator animator, MonoBehaviour host, Action play)
    {
        if (animator.gameObject.activeInHierarchy)
        {
            play();
        }
        else
        {
            host.StartCoroutine(WaitForCondition(() => animator.gameObject.activeInHierarchy, play));
        }
    }

    public static void EnableGameObjectAndPlay(this Animator animator, string state, MonoBehaviour host)
    {
        animator.gameObject.SetActive(true);
        animator.PlayWhenEnabled(state, host);
    }
    #endregion
}
