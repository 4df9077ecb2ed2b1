/*
 * Keeps a registry of pigs and, each frame, activates only those within maxViewDistance of the
 * viewer on the ground plane. Awake publishes the instance that spawners use to register pigs.
 * Update copies the viewer position, then each Pig wrapper toggles its object or removes itself
 * once destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class PigManager : MonoBehaviour
{
    public Transform viewer;
    public float maxViewDistance;
    public Vector3 viewerPosition;

    public List<Pig> pigsList = new List<Pig>();

    public static PigManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        viewerPosition = viewer.position;
        UpdateVisiblePigs();
    }

    void UpdateVisiblePigs()
    {
        // Iterates over a copy because UpdatePig can remove entries from pigsList.
        foreach (Pig pig in pigsList.ToArray())
        {
            pig.UpdatePig();
        }
    }

    public void AddPig(GameObject pig)
    {
        pigsList.Add(new Pig(pig));
    }

    //Class to store a Pig with its properties
    public class Pig
    {
        public GameObject gameObject;

        public Pig(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);
        }

        public bool IsVisible()
        {
            return gameObject.activeSelf;
        }

        private float GetDistance(Vector3 coord, Vector3 coord2)
        {
            Vector3 subtraction = coord - coord2;
            // Height is ignored: a difference of (3, 10, 4) gives 5.
            return Mathf.Sqrt(Mathf.Pow(subtraction.x, 2) + Mathf.Pow(subtraction.z, 2));
        }

        public void UpdatePig()
        {
            // Unity's null check is true for destroyed objects, so their wrappers leave the
            // registry.
            if (gameObject == null)
            {
                PigManager.Instance.pigsList.Remove(this);
                return;
            }

            bool visible = GetDistance(gameObject.transform.position, PigManager.Instance.viewerPosition) <= PigManager.Instance.maxViewDistance;
            SetVisible(visible);
        }
    }
}
