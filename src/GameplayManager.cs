using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The run on the in-game scene's GameManager object: its figures, the HUD kept up to date, and the track of pooled
/// segments joined ahead of the runner as it passes them.
/// </summary>
public class GameplayManager : MonoBehaviour
{
    private const string SEGMENT = "segment";
    private const float PRESTART_DASH = 250f;

    [SerializeField] private LineRunner runner;
    [SerializeField] private AbstractObjectInstanceManager segmentPool;
    [SerializeField] private List<TrackSegment> segmentPrefabs;
    [SerializeField] private int segmentsAhead = 3;

    private readonly SegmentSelectionManager segmentSelection = new SegmentSelectionManager();
    private readonly List<TrackSegment> track = new List<TrackSegment>();
    private float distance;
    private int passedSegments;

    public static GameplayManager Instance { get; private set; }

    public GameplayStateMachine StateMachine { get; private set; }
    public LineRunner Runner { get { return runner; } }
    public UIInGame Hud { get; private set; }

    public int restartCount = 1;
    public bool ShownResultFlag { get; set; }
    public bool ShownReviveFlag { get; set; }

    /// <summary>Fed by the coin pickups.</summary>
    public int SessionCoins { get; set; }

    /// <summary>Fed by the multiplier pickups: how far the gauge is to the next multiplier.</summary>
    public float MultiplierPercent { get; set; }

    public int Multiplier { get; private set; }
    public int SessionDistance { get { return (int)distance; } }
    public int SessionTotalScore { get { return SessionDistance * Multiplier; } }

    private void Awake()
    {
        Instance = this;
        StateMachine = GetComponent<GameplayStateMachine>();
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Start()
    {
        foreach (TrackSegment prefab in segmentPrefabs)
        {
            segmentPool.AddObjectPrefab(SEGMENT, prefab.gameObject);
            segmentSelection.AddSegmentNames(prefab.SegmentID, prefab.name);
        }
        Hud = UIScreenManager.Instance.Get<UIInGame>("InGame");
        Hud.StartUI();
        StateMachine.RestartGame();
    }

    private void Update()
    {
        if (StateMachine.CurrentState.Equals(GameplayStateMachine.GameState.GameStart))
        {
            distance += runner.GetSpeed() * Time.deltaTime;
            TSManilaRush.runTimer += Time.deltaTime;
            ExtendTrack();
            Hud.UpdateUI();
        }
    }

    /// <summary>Figures and flags back to the start of a run, on a new track.</summary>
    public void ResetRun()
    {
        distance = 0;
        SessionCoins = 0;
        MultiplierPercent = 0;
        Multiplier = 1;
        ShownResultFlag = false;
        ShownReviveFlag = false;
        TSManilaRush.runTimer = 0;

        foreach (TrackSegment segment in track)
        {
            segmentPool.StoreObject(SEGMENT, segment.gameObject, 0);
        }
        track.Clear();
        runner.ClearPath();
        passedSegments = 0;
        TrackSegment first = Spawn(segmentPrefabs[0].name);
        first.transform.position = transform.position;
        runner.SetLinePath(first.linePath);
        for (int i = 0; i < segmentsAhead; i++)
        {
            AddSegmentAhead();
        }
    }

    public void SetPrestartDash()
    {
        distance += PRESTART_DASH;
    }

    public void SetPrestartMultiplier()
    {
        Multiplier++;
    }

    private TrackSegment Spawn(string segmentName)
    {
        GameObject segmentObject = segmentPool.GetObject(SEGMENT, segmentName);
        segmentObject.transform.parent = transform;
        TrackSegment segment = segmentObject.GetComponent<TrackSegment>();
        track.Add(segment);
        return segment;
    }

    private void AddSegmentAhead()
    {
        TrackSegment last = track[track.Count - 1];
        TrackSegment next = Spawn(segmentSelection.GetNextSegment(last.SegmentEndID));
        next.ConnectFrontSegment(last);
        runner.AddLinePath(next.linePath);
    }

    /// <summary>Each segment the runner has left goes back to the pool, and a new one is joined ahead.</summary>
    private void ExtendTrack()
    {
        while (runner.GetPassedSegments() > passedSegments)
        {
            passedSegments++;
            TrackSegment passed = track[0];
            track.RemoveAt(0);
            runner.RemoveLinePath(passed.linePath);
            segmentPool.StoreObject(SEGMENT, passed.gameObject);
            AddSegmentAhead();
        }
    }
}
