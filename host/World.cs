using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The engine's physics, for this game's layout only: x runs left to right, y up, the belt's top is y = 0.
// Each step the belt moves the cakes resting on it, tube cakes fall and land or crash, and the edges of the
// trigger zones are reported both ways.
public static class World
{
    public const float CakeHeight = 0.26f;

    // Trigger zones, each as wide as its box collider's size.x around its position.x plus center.x, at every height.
    public static List<BoxCollider> Zones = new List<BoxCollider>();
    static HashSet<KeyValuePair<Collider, BoxCollider>> inside = new HashSet<KeyValuePair<Collider, BoxCollider>>();
    static HashSet<GameObject> landed = new HashSet<GameObject>();
    static HashSet<GameObject> onBelt = new HashSet<GameObject>();

    public static void Reset()
    {
        Zones.Clear();
        inside.Clear();
        landed.Clear();
        onBelt.Clear();
    }

    // The tube cakes stacked on a belt cake, from the bottom up.
    public static Transform[] Stack(Cake beltCake)
    {
        return Enumerable.Range(0, beltCake.transform.childCount).Select(beltCake.transform.GetChild)
            .Where(child => child.GetComponent<CakeFromTube>() != null).ToArray();
    }

    public static void Step()
    {
        GameObject belt = GameObject.Find("/Conveyor_group/Conveyor");
        if (belt == null)
            return;
        float dt = Time.deltaTime;
        Cake[] beltCakes = Engine.Objects.Select(go => go.GetComponent<Cake>()).Where(cake => cake != null).ToArray();
        CakeFromTube[] tubeCakes = Engine.Objects.Select(go => go.GetComponent<CakeFromTube>()).Where(cake => cake != null).ToArray();

        // 1. The belt sets the velocity of what rests on it; stacked cakes ride along as children.
        foreach (GameObject cake in beltCakes.Select(c => c.gameObject).Concat(onBelt.Where(go => go != null)).ToArray())
        {
            belt.SendMessage("OnCollisionStay", new Collision(cake));
            cake.transform.position += cake.GetComponent<Rigidbody>().velocity * dt;
        }

        // 2. Tube cakes fall until they reach the top of a stack less than 0.5 away sideways, or the belt.
        foreach (CakeFromTube falling in tubeCakes.Where(c => !landed.Contains(c.gameObject)))
        {
            Rigidbody body = falling.GetComponent<Rigidbody>();
            body.velocity = body.velocity + Vector3.down * 9.81f * dt;
            falling.transform.position += body.velocity * dt;
            Vector3 at = falling.transform.position;
            foreach (Cake under in beltCakes)
            {
                Transform[] stack = Stack(under);
                float top = under.transform.position.y + CakeHeight * (stack.Length + 1);
                if (Mathf.Abs(under.transform.position.x - at.x) < 0.5f && at.y <= top)
                {
                    Land(falling.gameObject, new Vector3(at.x, top, at.z));
                    under.gameObject.SendMessage("OnTriggerEnter", falling.GetComponent<Collider>());
                    falling.gameObject.SendMessage("OnCollisionEnter", new Collision(stack.Length > 0 ? stack[stack.Length - 1].gameObject : under.gameObject));
                    break;
                }
            }
            if (!landed.Contains(falling.gameObject) && at.y <= 0)
            {
                Land(falling.gameObject, new Vector3(at.x, 0, at.z));
                onBelt.Add(falling.gameObject);
                falling.gameObject.SendMessage("OnCollisionEnter", new Collision(belt));
            }
        }

        // 3. Zone edges, both ways; a belt cake reports through each of its two colliders.
        foreach (Collider part in beltCakes.SelectMany(c => c.gameObject.GetComponents<Collider>()).Concat(tubeCakes.Select(c => c.GetComponent<Collider>())))
            foreach (BoxCollider zone in Zones)
            {
                float from = zone.transform.position.x + zone.center.x - zone.size.x / 2;
                bool now = part.transform.position.x >= from && part.transform.position.x <= from + zone.size.x;
                KeyValuePair<Collider, BoxCollider> key = new KeyValuePair<Collider, BoxCollider>(part, zone);
                if (now == inside.Contains(key))
                    continue;
                if (now)
                    inside.Add(key);
                else
                    inside.Remove(key);
                string message = now ? "OnTriggerEnter" : "OnTriggerExit";
                zone.gameObject.SendMessage(message, part);
                part.gameObject.SendMessage(message, zone);
            }
    }

    static void Land(GameObject cake, Vector3 at)
    {
        landed.Add(cake);
        cake.transform.position = at;
        cake.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }
}
