/*
 * Pools track objects (stars, obstacles, and speed boosters up and down) and lays them out along
 * the road from a layout list indexed by road index. Awake builds one pool per prefab, keyed by
 * prefab name, and pre-creates clones. PoolObject takes a clone from a pool and marks it used,
 * while PushObject and Reset return clones. GenerateHash fills the layout with empty slots and
 * object descriptions, the hash property turns it into a semicolon-separated string and back, and
 * ShowObject places pooled clones about 20 units apart per road index.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class Objects : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Prefab arrays set in the Inspector; each prefab's name becomes its pool key. A name repeated
    /// within one array makes Dictionary.Add throw in Awake, and a name shared between arrays
    /// shares one pool.
    /// </summary>
    public Transform[] stars = new Transform[1];
    public Transform[] obstacles = new Transform[10];
    public Transform[] speedBoostersUp = new Transform[1];
    public Transform[] speedBoostersDown = new Transform[1];

    private List<List<ObjectItem>> _groups;
    /// <summary>
    /// Prefab name to its index in the matching array; the GenerateReuse methods use it to find
    /// which prefab to clone.
    /// </summary>
    private Dictionary<string, int> _starGroupNames = new Dictionary<string, int>();
    private Dictionary<string, int> _obstacleGroupNames = new Dictionary<string, int>();
    private Dictionary<string, int> _speedBoosterUpGroupNames = new Dictionary<string, int>();
    private Dictionary<string, int> _speedBoosterDownGroupNames = new Dictionary<string, int>();

    /// <summary>
    /// Free clones per pool key. A clone's transform name is its pool key, which is why the
    /// "(Clone)" suffix is stripped.
    /// </summary>
    private Dictionary<string, List<GameObject>> _gameObjects = new Dictionary<string, List<GameObject>>();
    /// <summary>
    /// Clones handed out and not yet returned.
    /// </summary>
    private List<GameObject> _usedGameObjects = new List<GameObject>();

    /// <summary>
    /// Clones created per prefab in Awake; both booster kinds also use the obstacle count.
    /// </summary>
    private int _reuseStarCount = 10;
    private int _reuseObstacleCount = 20;

    /// <summary>
    /// Layout indexed by road index modulo Consts.hashLength; a null entry means an empty road
    /// segment.
    /// </summary>
    private List<ObjectItem> _hash = new List<ObjectItem>();

    /// <summary>
    /// Pool keys and name-to-index maps follow array order, and each pool is pre-filled by creating
    /// clones and pushing them, which also deactivates them.
    /// </summary>
    void Awake()
    {
        int i = 0;
        foreach (var go in stars)
        {
            var groupName = go.name;
            _starGroupNames.Add(groupName, i);

            if (!_gameObjects.ContainsKey(groupName))
            {
                _gameObjects.Add(groupName, new List<GameObject>());
            }

            for (int r = 0; r < _reuseStarCount; r++)
            {
                var reuseGameObject = this.GenerateReuseStar(groupName);
                // Pushing deactivates the new clone and files it under its name.
                this.PushObject(reuseGameObject);
            }
            i++;
        }

        i = 0;
        foreach (var go in obstacles)
        {
            var groupName = go.name;
            _obstacleGroupNames.Add(groupName, i);

            if (!_gameObjects.ContainsKey(groupName))
            {
                _gameObjects.Add(groupName, new List<GameObject>());
            }

            for (int r = 0; r < _reuseObstacleCount; r++)
            {
                var reuseGameObject = this.GenerateReuseObstacle(groupName);
                this.PushObject(reuseGameObject);
            }
            i++;
        }
        
        i = 0;
        foreach (var go in speedBoostersUp)
        {
            var groupName = go.name;
            _speedBoosterUpGroupNames.Add(groupName, i);

            if (!_gameObjects.ContainsKey(groupName))
            {
                _gameObjects.Add(groupName, new List<GameObject>());
            }

            for (int r = 0; r < _reuseObstacleCount; r++)
            {
                var reuseGameObject = this.GenerateReuseSpeedBoosterUp(groupName);
                this.PushObject(reuseGameObject);
            }
            i++;
        }
        
        i = 0;
        foreach (var go in speedBoostersDown)
        {
            var groupName = go.name;
            _speedBoosterDownGroupNames.Add(groupName, i);

            if (!_gameObjects.ContainsKey(groupName))
            {
                _gameObjects.Add(groupName, new List<GameObject>());
            }

            for (int r = 0; r < _reuseObstacleCount; r++)
            {
                var reuseGameObject = this.GenerateReuseSpeedBoosterDown(groupName);
                this.PushObject(reuseGameObject);
            }
            i++;
        }

        // Predefined groups, used when the randomizer picks a group slot in GenerateHash.
        _groups = ObjectsGroups.GetObjectsGroups();
    }

    /// <summary>
    /// Activates the clone and records it as used; the caller positions it and resets its object
    /// component.
    /// </summary>
    private GameObject PoolObject(string groupName)
    {
        GameObject reuseObject = null;
        List<GameObject> reuseObjects;
        _gameObjects.TryGetValue(groupName, out reuseObjects);
        if (reuseObjects != null)
        {
            if (reuseObjects.Count > 0)
            {
                // Takes the first free object; an empty pool logs an error and is grown by one.
                reuseObject = reuseObjects[0];
                reuseObjects.RemoveAt(0);
            }
            else
            {
                Debug.LogError("Need update reuse count for object: " + groupName + " (" + _usedGameObjects.Count + ")");
                // Regrowing matches the long type name inside the group name, so group names must
                // contain their type name.
                if (groupName.Contains(Star.Type()))
                {
                    reuseObject = this.GenerateReuseStar(groupName);
                }
                else if (groupName.Contains(Obstacle.Type()))
                {
                    reuseObject = this.GenerateReuseObstacle(groupName);
                }
                else if (groupName.Contains(SpeedBoosterUp.Type()))
                {
                    reuseObject = this.GenerateReuseSpeedBoosterUp(groupName);
                }
                else if (groupName.Contains(SpeedBoosterDown.Type()))
                {
                    reuseObject = this.GenerateReuseSpeedBoosterDown(groupName);
                }
            }
            _usedGameObjects.Add(reuseObject);
            reuseObject.SetActive(true);

            return reuseObject;
        }

        // An unknown group name returns null, which GenerateObject checks before placing.
        Debug.LogError("Need check group: " + groupName + " (" + _usedGameObjects.Count + ")");
        return null;
    }

    public void PushObject(GameObject reuseObject)
    {
        reuseObject.SetActive(false);
        // Removal comes first, so pushing a clone that was never handed out, as Awake does, leaves
        // the used list unchanged.
        _usedGameObjects.Remove(reuseObject);

        // The clone's name selects its pool, so a pool for that name must already exist from
        // Awake.
        string groupName = reuseObject.transform.name;
        List<GameObject> reuseObjects;
        _gameObjects.TryGetValue(groupName, out reuseObjects);
        reuseObjects.Add(reuseObject);
    }

    private GameObject GenerateReuseStar(string groupName)
    {
        int i = 0;
        // An unknown name leaves i at 0, so the first prefab is cloned.
        _starGroupNames.TryGetValue(groupName, out i);
        var reuse = (GameObject)Instantiate(this.stars[i].gameObject, new Vector3(0f, 0f, 0f), Quaternion.identity);
        reuse.transform.parent = this.transform;
        // Unity appends "(Clone)" to instantiated names; removing it makes the name equal the pool
        // key used by PushObject.
        reuse.transform.name = reuse.transform.name.Replace("(Clone)", string.Empty);
        reuse.GetComponent<StarObject>().UpdateReferences();

        return reuse;
    }

    private GameObject GenerateReuseObstacle(string groupName)
    {
        int i = 0;
        _obstacleGroupNames.TryGetValue(groupName, out i);
        var reuse = (GameObject)Instantiate(this.obstacles[i].gameObject, new Vector3(0f, 0f, 0f), Quaternion.identity);
        reuse.transform.parent = this.transform;
        reuse.transform.name = reuse.transform.name.Replace("(Clone)", string.Empty);
        reuse.GetComponent<ObstacleObject>().UpdateReferences();

        return reuse;
    }

    private GameObject GenerateReuseSpeedBoosterUp(string groupName)
    {
        int i = 0;
        _speedBoosterUpGroupNames.TryGetValue(groupName, out i);
        var reuse = (GameObject)Instantiate(this.speedBoostersUp[i].gameObject, new Vector3(0f, 0f, 0f), Quaternion.identity);
        reuse.transform.parent = this.transform;
        reuse.transform.name = reuse.transform.name.Replace("(Clone)", string.Empty);
        reuse.GetComponent<SpeedBoosterObject>().UpdateReferences();

        return reuse;
    }

    private GameObject GenerateReuseSpeedBoosterDown(string groupName)
    {
        int i = 0;
        _speedBoosterDownGroupNames.TryGetValue(groupName, out i);
        var reuse = (GameObject)Instantiate(this.speedBoostersDown[i].gameObject, new Vector3(0f, 0f, 0f), Quaternion.identity);
        reuse.transform.parent = this.transform;
        reuse.transform.name = reuse.transform.name.Replace("(Clone)", string.Empty);
        reuse.GetComponent<SpeedBoosterObject>().UpdateReferences();

        return reuse;
    }

    private void GenerateRandomStar(int lastRoadIndex)
    {
        // Random.Range with int arguments excludes the max, giving an angle index of 0 to 7 into
        // Consts.angles.
        var randomAngleIndex = Random.Range(0, 8);
        // Road index 3 gives z = 70.
        var posZ = lastRoadIndex * 20 + 10;

        // Picks a random prefab name; every key can be chosen, since the upper bound is excluded.
        var groupName = _starGroupNames.Keys.ToArray()[Random.Range(0, _starGroupNames.Count)];

        var reuse = this.PoolObject(groupName);
        reuse.transform.localPosition = new Vector3(0f, 0f, posZ);
        reuse.transform.localRotation = Quaternion.AngleAxis(Consts.angles[randomAngleIndex], Vector3.forward);
        reuse.GetComponent<StarObject>().Reset();
    }

    private void GenerateRandomObstacle(int lastRoadIndex)
    {
        var randomAngleIndex = Random.Range(0, 8);
        var posZ = lastRoadIndex * 20 + 10;

        var groupName = _obstacleGroupNames.Keys.ToArray()[Random.Range(0, _obstacleGroupNames.Count)];

        var reuse = this.PoolObject(groupName);
        reuse.transform.localPosition = new Vector3(0f, 0f, posZ);
        reuse.transform.localRotation = Quaternion.AngleAxis(Consts.angles[randomAngleIndex], Vector3.forward);
        reuse.GetComponent<ObstacleObject>().Reset();
    }

    private void GenerateRandomSpeedBooster(int lastRoadIndex)
    {
        var randomAngleIndex = Random.Range(0, 8);
        var posZ = lastRoadIndex * 20 + 10;

        var speedBoosterDictionary = _speedBoosterUpGroupNames;

        // Random.Range(0, 2) returns 0 or 1, giving up and down boosters an even chance.
        if (Random.Range(0, 2) == 1)
            speedBoosterDictionary = _speedBoosterDownGroupNames;

        var groupName = speedBoosterDictionary.Keys.ToArray()[Random.Range(0, speedBoosterDictionary.Count)];
        
        var reuse = this.PoolObject(groupName);
        reuse.transform.localPosition = new Vector3(0f, 0f, posZ);
        reuse.transform.localRotation = Quaternion.AngleAxis(Consts.angles[randomAngleIndex], Vector3.forward);
        reuse.GetComponent<SpeedBoosterObject>().Reset();
    }

    private void GenerateObjectItem(ObjectItem objectItem, int index)
    {
        // Same spacing as the random generators: index 2 gives z = 50.
        var posZ = index * 20 + 10;
        var reuse = this.PoolObject(objectItem.FullName());
        reuse.transform.localPosition = new Vector3(0f, 0f, posZ);
        reuse.transform.localRotation = Quaternion.AngleAxis(Consts.angles[objectItem.angleIndex], Vector3.forward);
        if (objectItem.type.Contains(Star.Type()))
        {
            reuse.GetComponent<StarObject>().Reset();
        }
        else if (objectItem.type.Contains(Obstacle.Type()))
        {
            reuse.GetComponent<ObstacleObject>().Reset();
        }
        else if (objectItem.type.Contains(SpeedBoosterUp.Type()) ||
            objectItem.type.Contains(SpeedBoosterDown.Type()))
        {
            reuse.GetComponent<SpeedBoosterObject>().Reset();
        }
    }

    private void GenerateObject(string name, int angleIndex, int index)
    {
        // Offset -3 instead of +10: index 2 gives z = 37, 13 units nearer than the other
        // generators place objects.
        var posZ = index * 20 - 3;
        var reuse = this.PoolObject(name);
        // Skips placement when PoolObject returned null for an unknown group name.
        if (reuse)
        {
            reuse.transform.localPosition = new Vector3(0f, 0f, posZ);
            reuse.transform.localRotation = Quaternion.AngleAxis(Consts.angles[angleIndex], Vector3.forward);
            if (name.Contains(Star.Type()))
            {
                reuse.GetComponent<StarObject>().Reset();
            }
            else if (name.Contains(Obstacle.Type()))
            {
                reuse.GetComponent<ObstacleObject>().Reset();
            }
            else if (name.Contains(SpeedBoosterUp.Type()) ||
                name.Contains(SpeedBoosterDown.Type()))
            {
                reuse.GetComponent<SpeedBoosterObject>().Reset();
            }
        }
    }

    public void GenerateHash(bool tutorial = false, bool multiplayer = false)
    {
        _hash.Clear();

        // The layout starts with Consts.firstCountEmptyHash empty slots, then the fixed tutorial
        // sequence if requested.
        AddToHash(null, Consts.firstCountEmptyHash);

        if (tutorial)
        {
            // The tutorial introduces each object kind in turn, with runs of empty slots between
            // them.
            AddToHash(new ObjectItem(Obstacle.Type(), 6, 1), 1);
            AddToHash(null, 4);
            AddToHash(new ObjectItem(Obstacle.Type(), 6, 0), 1);
            AddToHash(null, 5);
            AddToHash(new ObjectItem(Star.Type(), 2, 0), 1);
            AddToHash(null, 5);
            AddToHash(new ObjectItem(SpeedBoosterUp.Type(), 1, 0), 1);
            AddToHash(null, 5);
            AddToHash(new ObjectItem(SpeedBoosterDown.Type(), 1, 0), 1);
            AddToHash(null, 9);
        }

        // The counter also advances inside the body as slots are added, so the loop steps through
        // roughly Consts.hashLength slots rather than running that many times.
        for (int i = 0; i < Consts.hashLength; i++)
        {
            // The empty gap after each object or group shrinks as the track goes on: 4 slots
            // before i = 35, 3 before 100, then 2.
            int outOfGroup = i < 35 ? 4 : (i < 100 ? 3 : 2);
            var objectItem = ObjectsRandomizer.RandomObstacleIn(i, multiplayer);
            
            // A star returned for multiplayer is reported with an error log and is still added by
            // the branch below.
            if (multiplayer && Star.Type().Equals(objectItem.type))
            {
                Debug.LogError(objectItem.type);
            }
            
            if (Group.Type().Equals(objectItem.type))
            {
                // A group slot expands into a random predefined group, one layout slot per group
                // entry, with null entries kept as gaps.
                var group = _groups[Random.Range(0, _groups.Count)];
                foreach (var groupObject in group)
                {
                    if (groupObject != null)
                    {
                        // In multiplayer, stars inside a group become empty slots.
                        if (multiplayer && Star.Type().Equals(groupObject.type))
                        {
                            AddToHash(null, 1);
                        }
                        else
                        {
                            AddToHash(new ObjectItem(groupObject.type, groupObject.index,
                                (objectItem.angleIndex + groupObject.angleIndex) % 8), 1);
                        }
                    }
                    else
                    {
                        AddToHash(null, 1);
                    }
                    i++;
                }
                AddToHash(null, outOfGroup);
                i += outOfGroup;
            }
            else
            {
                AddToHash(objectItem, 1);
                AddToHash(null, outOfGroup);
                i += outOfGroup;
            }
        }
    }

    public string hash
    {
        get
        {
            // Empty slots serialize as empty strings, so two empty slots followed by item "A-3/5"
            // give ";;A-3/5".
            var entries = _hash.Select((obj) => { if (obj != null) { return obj.ToString(); } return string.Empty; }).ToArray();
            return string.Join(";", entries);
        }
        set
        {
            // Setting replaces the whole layout, and each empty entry becomes a null slot, so the
            // slot count carries through a get and set.
            var entries = value.Split(';');
            _hash.Clear();
            foreach (var s in entries)
            {
                ObjectItem objectItem = null;
                if (s.Length > 0)
                {
                    objectItem = new ObjectItem(s);
                }

                _hash.Add(objectItem);
            }
        }
    }

    /// <summary>
    /// The same instance, or null, is added count times, so repeated entries share one object.
    /// </summary>
    private void AddToHash(ObjectItem objectItem, int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            _hash.Add(objectItem);
        }
    }

    /*
	 * Show
	 */
    public void ShowObjectsRange(int startIndex, int endIndex)
    {
        // Places objects for road indices from startIndex up to, but not including, endIndex.
        for (int i = startIndex; i < endIndex; i++)
        {
            this.ShowObject(i);
        }
    }

    public void ShowObject(int lastRoadindex)
    {
        // Road indices past the layout length wrap around, so the track repeats; a wrapped index
        // beyond the list size is skipped.
        var index = lastRoadindex % Consts.hashLength;
        if (index < _hash.Count)
        {
            ObjectItem objectItem = _hash[index];
            if (objectItem != null)
                this.GenerateObject(objectItem.FullName(), objectItem.angleIndex, lastRoadindex);
        }
    }

    public ObjectItem GetObjectItem(int roadIndex)
    {
        // Same wrap as ShowObject; returns null both for an empty slot and for an index past the
        // list.
        var index = roadIndex % Consts.hashLength;
        if (index < _hash.Count)
        {
            return _hash[index];
        }

        return null;
    }

    public void Reset()
    {
        // Returns every handed-out clone to its pool without removing it from the used list
        // mid-loop, which would break the foreach, then clears the list at the end.
        foreach (var reuseObject in _usedGameObjects)
        {
            reuseObject.SetActive(false);

            string groupName = reuseObject.transform.name;
            List<GameObject> reuseObjects;
            _gameObjects.TryGetValue(groupName, out reuseObjects);
            reuseObjects.Add(reuseObject);
        }

        _usedGameObjects.Clear();
    }
}
