/*
 * Keeps a fixed pool of objects for each type and, during Play, spawns them on the border of the
 * game area. Update compares CurCounts with GoalCounts, which SceneManagerScript sets and ramps,
 * and spawns at most one object per short type each frame. Offline it spawns directly, the host
 * also broadcasts each spawn, and clients spawn only through NetSpawnTomato. TObjectDestroyed
 * lowers a count so a replacement appears, and ResetAll kills every pooled object and zeroes the
 * counts between rounds. Each pool is searched round-robin from the last slot handed out.
 */
using UnityEngine;

public class TObjectManagerScript : MonoBehaviour
{

    /// <summary>
    /// Pool sizes cap how many objects of each type exist; _types is the slot count of the per-type
    /// arrays.
    /// </summary>
    const int _types = 4, _tomatoPoolSize = 18, _potatoPoolSize = 6, _eggplantPoolSize = 0, _cabbagePoolSize = 9;

    public static TObjectManagerScript INSTANCE;

    /// <summary>
    /// Created once in Awake and parked 50 units below the origin until spawned.
    /// </summary>
    protected TObjectScript[] tomatoPool;
    protected TObjectScript[] potatoPool;
    protected TObjectScript[] eggplantPool;
    protected TObjectScript[] cabbagePool;
    /// <summary>
    /// Indexed by the TObjectTypeE value cast to int; both arrays have _types slots.
    /// </summary>
    public int[] GoalCounts = new int[_types];
    /// <summary>
    /// Objects spawned and not yet destroyed, per type: raised in Update, lowered by
    /// TObjectDestroyed, replaced with zeros by ResetAll.
    /// </summary>
    public int[] CurCounts = new int[_types];

    /// <summary>
    /// Spawn border: the game area shrunk by 1 on each side and centred on the origin.
    /// </summary>
    protected Rect randomPosRect = new Rect(0, 0, 0, 0);

    /// <summary>
    /// Last pool slot handed out per type; the next search starts one past it.
    /// </summary>
    protected int[] lastIndex = new int[_types];

    #region MonoBehaviour's Process

    // Use this for initialization
    void Awake()
    {
        // Set in Awake, so SceneManagerScript can set goals and reset pools from its own Start
        // onward.
        INSTANCE = this;

        this.tomatoPool = new TObjectScript[_tomatoPoolSize];
        this.potatoPool = new TObjectScript[_potatoPoolSize];
        this.eggplantPool = new TObjectScript[_eggplantPoolSize];
        this.cabbagePool = new TObjectScript[_cabbagePoolSize];
        TObjectScript prefab;
        prefab = (TObjectScript)Resources.Load("SpawnObjects/TObjects/Tomato", typeof(TObjectScript));
        for (int i = 0; i < _tomatoPoolSize; i++)
        {
            this.tomatoPool[i] = (TObjectScript)Instantiate(prefab, Vector3.up * -50, Quaternion.identity);
        }
        prefab = (TObjectScript)Resources.Load("SpawnObjects/TObjects/Potato", typeof(TObjectScript));
        for (int i = 0; i < _potatoPoolSize; i++)
        {
            this.potatoPool[i] = (TObjectScript)Instantiate(prefab, Vector3.up * -50, Quaternion.identity);
        }
        prefab = (TObjectScript)Resources.Load("SpawnObjects/TObjects/Eggplant", typeof(TObjectScript));
        for (int i = 0; i < _eggplantPoolSize; i++)
        {
            this.eggplantPool[i] = (TObjectScript)Instantiate(prefab, Vector3.up * -50, Quaternion.identity);
        }
        prefab = (TObjectScript)Resources.Load("SpawnObjects/TObjects/Cabbage", typeof(TObjectScript));
        for (int i = 0; i < _cabbagePoolSize; i++)
        {
            this.cabbagePool[i] = (TObjectScript)Instantiate(prefab, Vector3.up * -50, Quaternion.identity);
        }

        // Keeps the screen from dimming while this scene runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void Start()
    {
        // For example, a 20 by 12 game area gives a rect starting at (-9, -5) that is 18 wide and
        // 10 high.
        this.randomPosRect = new Rect(
            -(SceneManagerScript.INSTANCE.GameArea.width - 2f) / 2f,
            -(SceneManagerScript.INSTANCE.GameArea.height - 2f) / 2f,
            SceneManagerScript.INSTANCE.GameArea.width - 2f,
            SceneManagerScript.INSTANCE.GameArea.height - 2f);
    }

    void Update()
    {
        // Spawns only during Play and never on a client.
        if (SceneManagerScript.INSTANCE.State != SceneManagerScript.SceneStateE.Play)
            return;

        if (GeneralNetworkManagerScript.INSTANCE.PeerType == NetworkPeerType.Client)
            return;

        for (int t = 0; t < _types; t++)
        {
            // At most one object per type each frame, so a goal of 10 starting from empty fills
            // over 10 frames.
            if (this.CurCounts[t] < this.GoalCounts[t])
            {
                Vector3 posT = this.randomPos();
                if (GeneralNetworkManagerScript.INSTANCE.PeerType == NetworkPeerType.Disconnected)
                {
                    PoolTObject(t).Spawn(posT);
                }
                else if (GeneralNetworkManagerScript.INSTANCE.PeerType == NetworkPeerType.Server)
                {
                    // The host sends the x and z of the point plus the type index before spawning
                    // locally.
                    GooglePlayMultiplayerMessenger.SyncSpawnTomato(new Vector2(posT.x, posT.z), t);

                    PoolTObject(t).Spawn(posT);
                }
                CurCounts[t]++;
            }
        }
    }

    #endregion

    /// <summary>
    /// Lowering the count lets Update spawn a replacement on a later frame.
    /// </summary>
    public void TObjectDestroyed(int type)
    {
        CurCounts[type]--;
    }

    /// <summary>
    /// Maps a type index to its pool; eggplant and unknown indices give null.
    /// </summary>
    public TObjectScript PoolTObject(int type)
    {
        switch (type)
        {
            case (int)TObjectScript.TObjectTypeE.Tomato:
                return PoolTomato();
            case (int)TObjectScript.TObjectTypeE.Potato:
                return PoolPotato();
            case (int)TObjectScript.TObjectTypeE.Eggplant:
                return null;
            case (int)TObjectScript.TObjectTypeE.Cabbage:
                return PoolCabbage();
        }
        return null;
    }

    /// <summary>
    /// Steps one past the last slot and skips active objects. After a full lap with none free, it
    /// returns the slot it started at, even though that one is active. For example, with slots 3
    /// and 4 active and lastIndex 2, it tries 3 and 4 and returns 5.
    /// </summary>
    public TObjectScript PoolTomato()
    {
        int failedTimes = 0;

        this.lastIndex[(int)TObjectScript.TObjectTypeE.Tomato] = (this.lastIndex[(int)TObjectScript.TObjectTypeE.Tomato] + 1) % _tomatoPoolSize;
        while (this.tomatoPool[this.lastIndex[(int)TObjectScript.TObjectTypeE.Tomato]].State == TObjectScript.ObjectStatesE.Active)
        {
            this.lastIndex[(int)TObjectScript.TObjectTypeE.Tomato] = (this.lastIndex[(int)TObjectScript.TObjectTypeE.Tomato] + 1) % _tomatoPoolSize;
            failedTimes++;
            if (failedTimes >= _tomatoPoolSize)
            {
                return this.tomatoPool[this.lastIndex[(int)TObjectScript.TObjectTypeE.Tomato]];
            }
        }
        return this.tomatoPool[this.lastIndex[(int)TObjectScript.TObjectTypeE.Tomato]];
    }

    /// <summary>
    /// Same round-robin search as PoolTomato, over 6 slots.
    /// </summary>
    public TObjectScript PoolPotato()
    {
        int failedTimes = 0;

        lastIndex[(int)TObjectScript.TObjectTypeE.Potato] = (this.lastIndex[(int)TObjectScript.TObjectTypeE.Potato] + 1) % _potatoPoolSize;
        while (this.potatoPool[this.lastIndex[(int)TObjectScript.TObjectTypeE.Potato]].State == TObjectScript.ObjectStatesE.Active)
        {
            this.lastIndex[(int)TObjectScript.TObjectTypeE.Potato] = (this.lastIndex[(int)TObjectScript.TObjectTypeE.Potato] + 1) % _potatoPoolSize;
            failedTimes++;
            if (failedTimes >= _potatoPoolSize)
            {
                return this.potatoPool[this.lastIndex[(int)TObjectScript.TObjectTypeE.Potato]];
            }
        }
        return this.potatoPool[this.lastIndex[(int)TObjectScript.TObjectTypeE.Potato]];
    }

    /// <summary>
    /// Same round-robin search as PoolTomato, over the eggplant pool.
    /// </summary>
    public TObjectScript PoolEggplant()
    {
        int failedTimes = 0;

        lastIndex[(int)TObjectScript.TObjectTypeE.Eggplant] = (this.lastIndex[(int)TObjectScript.TObjectTypeE.Eggplant] + 1) % _eggplantPoolSize;
        while (this.eggplantPool[this.lastIndex[(int)TObjectScript.TObjectTypeE.Eggplant]].State == TObjectScript.ObjectStatesE.Active)
        {
            this.lastIndex[(int)TObjectScript.TObjectTypeE.Eggplant] = (this.lastIndex[(int)TObjectScript.TObjectTypeE.Eggplant] + 1) % _eggplantPoolSize;
            failedTimes++;
            if (failedTimes >= _eggplantPoolSize)
            {
                return this.eggplantPool[this.lastIndex[(int)TObjectScript.TObjectTypeE.Eggplant]];
            }
        }
        return this.eggplantPool[this.lastIndex[(int)TObjectScript.TObjectTypeE.Eggplant]];
    }

    /// <summary>
    /// Same round-robin search as PoolTomato, over 9 slots.
    /// </summary>
    public TObjectScript PoolCabbage()
    {
        int failedTimes = 0;

        this.lastIndex[(int)TObjectScript.TObjectTypeE.Cabbage] = (this.lastIndex[(int)TObjectScript.TObjectTypeE.Cabbage] + 1) % _cabbagePoolSize;
        while (this.cabbagePool[this.lastIndex[(int)TObjectScript.TObjectTypeE.Cabbage]].State == TObjectScript.ObjectStatesE.Active)
        {
            this.lastIndex[(int)TObjectScript.TObjectTypeE.Cabbage] = (this.lastIndex[(int)TObjectScript.TObjectTypeE.Cabbage] + 1) % _cabbagePoolSize;
            failedTimes++;
            if (failedTimes >= _cabbagePoolSize)
            {
                return this.cabbagePool[this.lastIndex[(int)TObjectScript.TObjectTypeE.Cabbage]];
            }
        }
        return this.cabbagePool[this.lastIndex[(int)TObjectScript.TObjectTypeE.Cabbage]];
    }

    /// <summary>
    /// Zeroes velocity and kills every pooled object, then zeroes CurCounts; lastIndex is kept, so
    /// the pools carry on from where they stopped.
    /// </summary>
    public void ResetAll()
    {
        foreach (TObjectScript to in this.tomatoPool)
        {
            to.Rigid.velocity = Vector3.zero;
            to.Die(true);
        }
        foreach (TObjectScript to in this.potatoPool)
        {
            to.Rigid.velocity = Vector3.zero;
            to.Die(true);
        }
        foreach (TObjectScript to in this.eggplantPool)
        {
            to.Rigid.velocity = Vector3.zero;
            to.Die(true);
        }
        foreach (TObjectScript to in this.cabbagePool)
        {
            to.Rigid.velocity = Vector3.zero;
            to.Die(true);
        }

        this.CurCounts = new int[_types];
    }

    /// <summary>
    /// Picks a side, then a uniform point along it: 20% the low-z edge, 20% the high-z edge, 30%
    /// the high-x edge and 30% the low-x edge, always at height 0. For example, a first draw of 0.5
    /// picks the high-x edge.
    /// </summary>
    protected Vector3 randomPos()
    {
        Vector3 result;
        float random = Random.value;
        if (random >= .8f)
        {
            random = Random.value;
            result = new Vector3(this.randomPosRect.x + this.randomPosRect.width * random, 0f, this.randomPosRect.y);
        }
        else if (random >= .6f)
        {
            random = Random.value;
            result = new Vector3(this.randomPosRect.x + this.randomPosRect.width * random, 0f, this.randomPosRect.y + this.randomPosRect.height);
        }
        else if (random >= .3f)
        {
            random = Random.value;
            result = new Vector3(this.randomPosRect.x + this.randomPosRect.width, 0f, this.randomPosRect.y + this.randomPosRect.height * random);
        }
        else
        {
            random = Random.value;
            result = new Vector3(this.randomPosRect.x, 0f, this.randomPosRect.y + this.randomPosRect.height * random);
        }

        return result;
    }

    /// <summary>
    /// Spawns any type at a synced 2D point, mapping its y to world z; CurCounts is not changed.
    /// </summary>
    public void NetSpawnTomato(Vector2 pos, int type)
    {
        PoolTObject(type).Spawn(new Vector3(pos.x, 0, pos.y));
    }
}
