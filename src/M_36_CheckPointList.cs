/*
 * Holds a race's checkpoints in child order and tracks who is leading. Each pass through a
 * checkpoint is compared with the leading pass so far. A further checkpoint or later lap becomes
 * the new leader and resets the timing baseline, while a pass through the leader's own checkpoint
 * shows its gap on the race canvas. Finish-line passes count laps, and a racer with every lap on
 * every finish line joins the finish list; the first one becomes the winner and fires
 * raceWonAction.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class M_36_CheckPointList : MonoBehaviour {
    public M_36_RaceCheckPoint[] raceCheckPoints;
    public int numberOfLaps = 3;
    public List<M_36_RaceCheckPoint> timeCheckPoints = new List<M_36_RaceCheckPoint>();
    public List<GameObject> finishedRaceList = new List<GameObject>();
    public UnityAction raceWonAction;
    public GameObject raceWinner;

    /// <summary>
    /// Checkpoint of the leading pass so far; null until the first pass.
    /// </summary>
    M_36_RaceCheckPoint frontCheckPoint;
    /// <summary>
    /// Time of the leading pass; gaps on the canvas are measured from it.
    /// </summary>
    float baseLineTime;


    void Awake () {
        // Only active children are included. Indices start at 1 in child order, each point gets a
        // back-reference to this list, and timing and finish points are also collected in
        // timeCheckPoints.
        raceCheckPoints = GetComponentsInChildren<M_36_RaceCheckPoint>(false);
        for (int i = 0; i < raceCheckPoints.Length; i ++) {
            M_36_RaceCheckPoint point = raceCheckPoints[i];
            if(point) {
                point.index = i+1;
                point.list = this;
                if(point.pointType == RaceCheckPointType.timeCheck || point.pointType == RaceCheckPointType.finishLine) {
                    timeCheckPoints.Add(point);
                }
            }
        }
    }

    public M_36_RaceCheckPoint getNextCheckPoint (M_36_RaceCheckPoint currentCheckPoint) {
        // Wraps from the last checkpoint back to the first, and returns null for a point not in
        // the list.
        int idx = System.Array.IndexOf(raceCheckPoints, currentCheckPoint);
        if(idx > -1) {
            int nextIdx = idx + 1;
            if (nextIdx >= raceCheckPoints.Length) {
                nextIdx = 0;
            }
            return raceCheckPoints[nextIdx];
        }
        return null;
    }

    public bool checkWhetherCheckpointIsFront (M_36_RaceCheckPoint checkPoint, GameObject racer) {
        bool isFront = false;
        if(frontCheckPoint != checkPoint) {
            // A pass leads if it is at a higher index on the same or a later lap, or on any later
            // lap. A pass that is behind at a different checkpoint changes nothing.
            if((checkPoint.index > frontCheckPoint.index && checkPoint.currentLap >= frontCheckPoint.currentLap) || checkPoint.currentLap > frontCheckPoint.currentLap) {
                setCheckPointAsFrontCheckPoint(checkPoint, racer);
                isFront = true;
            }
        }
        else {
            //lap car to get no time, or if player, show black tag
            M_36_BikeAgent other_bike = racer.GetComponent<M_36_BikeAgent>();
            if(other_bike != null) {
                // Example: the leader passed here at time 100 and this racer at 102.5, so the tag
                // shows 2.5. A racer without M_36_BikeAgent is treated as the player.
                RaceTrackCanvas.shared.addTagForRacer(other_bike.riderName, Time.time - baseLineTime, false);
            }
            else {
                RaceTrackCanvas.shared.addTagForRacer("Player", Time.time - baseLineTime, true);
                RaceTrackCanvas.shared.setLap(checkPoint.currentLap);
            }
            isFront = false;
        }
        return isFront;
    }

    public void setCheckPointAsFrontCheckPoint (M_36_RaceCheckPoint checkPoint, GameObject racer) {
        frontCheckPoint = checkPoint;
        baseLineTime = Time.time;
        M_36_BikeAgent other_bike = racer.GetComponent<M_36_BikeAgent>();
        if(other_bike != null) {
            RaceTrackCanvas.shared.clearTags();
            RaceTrackCanvas.shared.addTagForRacer(other_bike.riderName, 0, false);
        }  
        else {
            RaceTrackCanvas.shared.clearTags();
            RaceTrackCanvas.shared.addTagForRacer("Player",0,true);
            RaceTrackCanvas.shared.setLap(checkPoint.currentLap);
        }
    }

    public void racerPassedThroughCheckPoint (M_36_RaceCheckPoint checkPoint, GameObject racer) {
        // checkWhetherCheckpointIsFront reads frontCheckPoint's index, so the very first pass is
        // handled here by making it the leader.
        if(frontCheckPoint != null) {
            checkWhetherCheckpointIsFront(checkPoint, racer);
        }
        else {
            frontCheckPoint = checkPoint;
            baseLineTime = Time.time;
            M_36_BikeAgent other_bike = racer.GetComponent<M_36_BikeAgent>();
            if(other_bike != null) {
                RaceTrackCanvas.shared.clearTags();
                RaceTrackCanvas.shared.addTagForRacer(other_bike.riderName, 0, false);
            }
            else {
                RaceTrackCanvas.shared.clearTags();
                RaceTrackCanvas.shared.addTagForRacer("Player", 0, true);
                RaceTrackCanvas.shared.setLap(checkPoint.currentLap);
            }
        }
    }

    public void racerPassedThroughFinishLine (M_36_RaceCheckPoint finishLine, GameObject racer, bool isPlayer) {
        // The finish line must already hold a lap count for this racer. The player's canvas shows
        // the lap after the one just counted.
        int lap = finishLine.racerTracker[racer];
        if(isPlayer) {
            RaceTrackCanvas.shared.setLap(lap + 1);
        }
        if (lap >= numberOfLaps) {
            //loop through all finish lines to make sure racer ran through all
            for(int i = 0; i < raceCheckPoints.Length; i ++) {
                M_36_RaceCheckPoint point = raceCheckPoints[i];
                if(point) {
                    if(point.pointType == RaceCheckPointType.finishLine) {
                        if(point.racerTracker.ContainsKey(racer)) {
                            if(point.racerTracker[racer] >= numberOfLaps) {
                                continue;
                            }
                        }
                    }
                    else {
                        continue;
                    }
                }
                return;
            }
            //racer has passed through all finish lines
            racerFinishedRace(racer);
        }
    }

    public void racerFinishedRace (GameObject racer) {
        GameObject finisher = null;
        // The player is detected by a BikeCollisionPart and recorded as its bike's object, while
        // AI bikes are recorded as themselves. Racers already in the list are ignored.
        BikeCollisionPart playerBike = racer.GetComponent<BikeCollisionPart>();
        if(playerBike) {
            if(playerBike.thisBike != null && finishedRaceList.IndexOf(playerBike.thisBike.gameObject) == -1) {
                finisher = playerBike.thisBike.gameObject;
                Debug.Log("player finished the race");
            }
        }
        else {
            if(finishedRaceList.IndexOf(racer) == -1) {
                M_36_BikeAgent agent = racer.GetComponent<M_36_BikeAgent>();
                if(agent) {
                    finisher = racer;
                    Debug.Log(agent.riderName + " finished the race");
                }
            }
        }
        
        if(finisher != null) {
            // Checked before adding to the list, so only the first finisher becomes the winner.
            if(finishedRaceList.Count == 0) {
                raceWinner = finisher;
                raceWonAction.Invoke();
            }
            finishedRaceList.Add(finisher);
        }
    }
}
