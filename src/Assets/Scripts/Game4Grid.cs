/*
 * Each grid cell lets the player place or remove a track piece by clicking it, and every such
 * change rebuilds the whole route from the starting cell. A click creates or destroys the piece.
 * ResetTrack then clears the connection flags and locks on every sibling cell. GenerateTrack walks
 * cell to cell from the start, records each position in the shared settings.trackOrder list, and
 * picks a straight or corner sprite from each cell's entry and exit flags. Cells find their
 * neighbours through GetTrack, which searches the siblings under the same parent by gridPos, and
 * reaching a cell flagged end shows the run button held in the shared settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class Game4Grid : MonoBehaviour
{
    /// <summary>
    /// Column and row of this cell. GenerateTrack treats x as 0 to 11 and y as 0 to 5, and GetTrack
    /// finds neighbours by comparing this value, taking the first sibling whose value is equal.
    /// </summary>
    public Vector2 gridPos;

    /// <summary>
    /// True while the cell holds any object. OnMouseUp places a track only on a cell where this is
    /// false, and removes one only where isTrack is also true.
    /// </summary>
    public bool hasObject;

    public bool sandTrap;

    /// <summary>
    /// Shared game state read from the main camera in Start; it supplies the prefabs, track
    /// sprites, starting cell, trackOrder list and run button.
    /// </summary>
    Game4Settings settings;
    /// <summary>
    /// The instantiated piece parented to this cell; the sprite updates in GenerateTrack reach it
    /// through transform.GetChild(0), so it is expected to be the cell's first child.
    /// </summary>
    GameObject track;

    /// <summary>
    /// Marks a cell holding a track piece; only cells with this set qualify as route neighbours in
    /// GenerateTrack.
    /// </summary>
    public bool isTrack;

    /// <summary>
    /// A start cell gets connectedLeft from ResetTrack, so the walk enters it through the first
    /// branch of GenerateTrack; reaching an end cell stops the walk.
    /// </summary>
    public bool start, end;

    /// <summary>
    /// Sides of this cell the route passes through: during a walk one flag is the entry side
    /// written by the previous cell and another is the exit side chosen here, and the pair picks
    /// the sprite.
    /// </summary>
    public bool connectedLeft, connectedRight, connectedUp, connectedDown;

    /// <summary>
    /// Set on a cell once it is claimed as the next step, and on each cell after it is laid, so
    /// neighbour checks skip it and the walk cannot run back onto itself. ResetTrack clears it on
    /// every cell.
    /// </summary>
    public bool trackLocked;

    // Start is called before the first frame update
    void Start()
    {
        // Camera.main must carry a Game4Settings component before any click or GenerateTrack call,
        // since every other method reads settings.
        settings = Camera.main.GetComponent<Game4Settings>();
    }

    /// <summary>
    /// Runs on mouse release over this cell's collider. Both branches finish the same way: clear
    /// all flags, empty trackOrder and, if the starting cell currently holds a track, rebuild the
    /// route from there so the recorded order and sprites match the new layout. A cell holding a
    /// non-track object ignores the click.
    /// </summary>
    private void OnMouseUp() {
        //Track created
        if (!hasObject) {
            // The prefab at scenery[5] is placed at the cell and parented to it, making it the
            // child that later sprite updates address.
            track = Instantiate(settings.scenery[5], this.transform.position, Quaternion.identity);
            hasObject = true;
            isTrack = true;
            track.transform.parent = this.transform;
            // Clearing before the rebuild matters: GenerateTrack only follows unlocked neighbours
            // and branches on the existing flags, so leftover locks or flags from the last route
            // would cut the new one short or send it the wrong way.
            ResetTrack();

            // Emptied first because GenerateTrack only appends; otherwise the previous route's
            // positions would stay at the front of the list.
            settings.trackOrder.Clear();
            // If the start cell has no track, no walk runs and trackOrder stays empty.
            if(settings.startingTrack.GetComponent<Game4Grid>().hasObject == true && settings.startingTrack.GetComponent<Game4Grid>().isTrack == true) {
                settings.startingTrack.GetComponent<Game4Grid>().GenerateTrack();
            } 
        }//Remove tracks
        else if (hasObject && isTrack) {
            // With the piece gone the cell fails the isTrack test in neighbour checks, so the
            // rebuilt route stops or turns before it.
            Destroy(track);
            hasObject = false;
            isTrack = false;

            ResetTrack();

            settings.trackOrder.Clear();
            if (settings.startingTrack.GetComponent<Game4Grid>().hasObject == true && settings.startingTrack.GetComponent<Game4Grid>().isTrack == true) {
                settings.startingTrack.GetComponent<Game4Grid>().GenerateTrack();
            }
        }
    }

    /// <summary>
    /// Clears the four connection flags and the lock on every cell under the same parent, which
    /// assumes each child has a Game4Grid. Start cells then get connectedLeft, so the route always
    /// begins as if entered from the left.
    /// </summary>
    void ResetTrack() {
        for (int i = 0; i < transform.parent.childCount; i++) {
            transform.parent.GetChild(i).GetComponent<Game4Grid>().connectedLeft = false;
            transform.parent.GetChild(i).GetComponent<Game4Grid>().connectedRight = false;
            transform.parent.GetChild(i).GetComponent<Game4Grid>().connectedUp = false;
            transform.parent.GetChild(i).GetComponent<Game4Grid>().connectedDown = false;
            transform.parent.GetChild(i).GetComponent<Game4Grid>().trackLocked = false;

            if (transform.parent.GetChild(i).GetComponent<Game4Grid>().start == true)
                transform.parent.GetChild(i).GetComponent<Game4Grid>().connectedLeft = true;
        }
    }

    /// <summary>
    /// Lays the route from this cell onward by recursion. The entry flag selects one of four
    /// branches, tested in the order left, right, up, down. Each branch checks the other three
    /// neighbours inside the 12 by 6 board; every one that is a track and unlocked is locked, given
    /// the opposite entry flag and collected, while this cell's exit flag is overwritten, so the
    /// last qualifying direction wins. That candidate becomes the next cell and the rest are
    /// unlocked. Each visited cell stays locked, so the depth is at most the number of cells.
    /// </summary>
    public void GenerateTrack() {
        // Appended before neighbours are examined, so trackOrder lists cells in the order the walk
        // reaches them, start first.
        settings.trackOrder.Add(this.gameObject.transform.position);
        GameObject newTrack = null;

        // Entered from the left: up, down and right are checked in that order, so right beats down
        // and down beats up. Example: with tracks above and to the right, both are locked,
        // connectedRight ends true and connectedUp false, and the upper cell is unlocked again
        // below.
        if (connectedLeft) {
            List<GameObject> potentialTracks = new List<GameObject>();

            //Check Up
            Vector2 dir = new Vector2(0, 1);
            Vector2 potentialTrackPos = gridPos + dir;
            // Rows above 5 are off the board; without this check GetTrack would find no match and
            // hand back this cell itself.
            if (potentialTrackPos.y <= 5) {
                newTrack = GetTrack(potentialTrackPos);
                if (newTrack.GetComponent<Game4Grid>().isTrack == true && newTrack.GetComponent<Game4Grid>().trackLocked == false) {
                    connectedUp = true;
                    connectedDown = false;
                    connectedRight = false;

                    newTrack = GetTrack(potentialTrackPos);
                    // Locking here stops the same neighbour from being claimed again by a later
                    // step of the walk.
                    newTrack.GetComponent<Game4Grid>().trackLocked = true;

                    // The neighbour is entered from below, so only its connectedDown is set;
                    // clearing the other three makes its own GenerateTrack take the matching
                    // branch.
                    newTrack.GetComponent<Game4Grid>().connectedDown = true;
                    newTrack.GetComponent<Game4Grid>().connectedUp = false;
                    newTrack.GetComponent<Game4Grid>().connectedLeft = false;
                    newTrack.GetComponent<Game4Grid>().connectedRight = false;
                    potentialTracks.Add(newTrack);
                }
            }

            //Check Down
            dir = new Vector2(0, -1);
            potentialTrackPos = gridPos + dir;
            // Row 0 is the bottom edge of the board.
            if (potentialTrackPos.y >= 0) {
                newTrack = GetTrack(potentialTrackPos);
                if (newTrack.GetComponent<Game4Grid>().isTrack == true && newTrack.GetComponent<Game4Grid>().trackLocked == false) {
                    connectedUp = false;
                    connectedDown = true;
                    connectedRight = false;

                    newTrack = GetTrack(potentialTrackPos);
                    newTrack.GetComponent<Game4Grid>().trackLocked = true;

                    newTrack.GetComponent<Game4Grid>().connectedUp = true;
                    newTrack.GetComponent<Game4Grid>().connectedLeft = false;
                    newTrack.GetComponent<Game4Grid>().connectedRight = false;
                    newTrack.GetComponent<Game4Grid>().connectedDown = false;
                    potentialTracks.Add(newTrack);
                }
            }

            //Check Right
            dir = new Vector2(1, 0);
            potentialTrackPos = gridPos + dir;
            // Columns run from 0 to 11.
            if (potentialTrackPos.x <= 11) {
                newTrack = GetTrack(potentialTrackPos);
                if (newTrack.GetComponent<Game4Grid>().isTrack == true && newTrack.GetComponent<Game4Grid>().trackLocked == false) {
                    connectedUp = false;
                    connectedDown = false;
                    connectedRight = true;

                    newTrack = GetTrack(potentialTrackPos);
                    newTrack.GetComponent<Game4Grid>().trackLocked = true;
                    newTrack.GetComponent<Game4Grid>().connectedLeft = true;
                    newTrack.GetComponent<Game4Grid>().connectedUp = false;
                    newTrack.GetComponent<Game4Grid>().connectedRight = false;
                    newTrack.GetComponent<Game4Grid>().connectedDown = false;
                    potentialTracks.Add(newTrack);
                }
            }

            //Select the last track in the list
            newTrack = null;
            // The last candidate added is the one of highest priority; removing it from the list
            // leaves only the ones to release.
            if (potentialTracks.Count >= 1) {
                newTrack = potentialTracks[potentialTracks.Count - 1];
                potentialTracks.RemoveAt(potentialTracks.Count - 1);
            }

            //Unlock the other tracks
            if (potentialTracks.Count >= 1) {
                for (int i = 0; i < potentialTracks.Count; i++) {
                    potentialTracks[i].GetComponent<Game4Grid>().trackLocked = false;
                }
            }
        }
        else if (connectedRight) {
            List<GameObject> potentialTracks = new List<GameObject>();

            //Check Up
            Vector2 dir = new Vector2(0, 1);
            Vector2 potentialTrackPos = gridPos + dir;
            if (potentialTrackPos.y <= 5) {
                newTrack = GetTrack(potentialTrackPos);
                if (newTrack.GetComponent<Game4Grid>().isTrack == true && newTrack.GetComponent<Game4Grid>().trackLocked == false) {
                    connectedUp = true;
                    connectedDown = false;
                    connectedLeft = false;

                    newTrack = GetTrack(potentialTrackPos);
                    newTrack.GetComponent<Game4Grid>().trackLocked = true;

                    newTrack.GetComponent<Game4Grid>().connectedLeft = false;
                    newTrack.GetComponent<Game4Grid>().connectedUp = false;
                    newTrack.GetComponent<Game4Grid>().connectedRight = false;
                    newTrack.GetComponent<Game4Grid>().connectedDown = true;
                    potentialTracks.Add(newTrack);
                }
            }

            //Check Down
            dir = new Vector2(0, -1);
            potentialTrackPos = gridPos + dir;
            if (potentialTrackPos.y >= 0) {
                newTrack = GetTrack(potentialTrackPos);
                if (newTrack.GetComponent<Game4Grid>().isTrack == true && newTrack.GetComponent<Game4Grid>().trackLocked == false) {
                    connectedUp = false;
                    connectedDown = true;
                    connectedLeft = false;

                    newTrack = GetTrack(potentialTrackPos);
                    newTrack.GetComponent<Game4Grid>().trackLocked = true;

                    newTrack.GetComponent<Game4Grid>().connectedUp = true;
                    newTrack.GetComponent<Game4Grid>().connectedLeft = false;
                    newTrack.GetComponent<Game4Grid>().connectedRight = false;
                    newTrack.GetComponent<Game4Grid>().connectedDown = false;
                    potentialTracks.Add(newTrack);
                }
            }

            //Check Left
            dir = new Vector2(-1, 0);
            potentialTrackPos = gridPos + dir;
            // Column 0 is the left edge of the board.
            if (potentialTrackPos.x >= 0) {
                newTrack = GetTrack(potentialTrackPos);
                if (newTrack.GetComponent<Game4Grid>().isTrack == true && newTrack.GetComponent<Game4Grid>().trackLocked == false) {
                    connectedUp = false;
                    connectedDown = false;
                    connectedLeft = true;

                    newTrack = GetTrack(potentialTrackPos);
                    newTrack.GetComponent<Game4Grid>().trackLocked = true;
                    newTrack.GetComponent<Game4Grid>().connectedRight = true;
                    newTrack.GetComponent<Game4Grid>().connectedUp = false;
                    newTrack.GetComponent<Game4Grid>().connectedLeft = false;
                    newTrack.GetComponent<Game4Grid>().connectedDown = false;
                    potentialTracks.Add(newTrack);
                }
            }

            //Select the last track in the list
            newTrack = null;
            if (potentialTracks.Count >= 1) {
                newTrack = potentialTracks[potentialTracks.Count - 1];
                potentialTracks.RemoveAt(potentialTracks.Count - 1);
            }

            //Unlock the other tracks
            if (potentialTracks.Count >= 1) {
                for (int i = 0; i < potentialTracks.Count; i++) {
                    potentialTracks[i].GetComponent<Game4Grid>().trackLocked = false;
                }
            }
        }
        else if (connectedUp) {
            List<GameObject> potentialTracks = new List<GameObject>();

            //Check Left
            Vector2 dir = new Vector2(-1, 0);
            Vector2 potentialTrackPos = gridPos + dir;
            if (potentialTrackPos.x >= 0) {
                newTrack = GetTrack(potentialTrackPos);
                if (newTrack.GetComponent<Game4Grid>().isTrack == true && newTrack.GetComponent<Game4Grid>().trackLocked == false) {
                    connectedLeft = true;
                    connectedDown = false;
                    connectedRight = false;

                    newTrack = GetTrack(potentialTrackPos);
                    newTrack.GetComponent<Game4Grid>().trackLocked = true;

                    newTrack.GetComponent<Game4Grid>().connectedDown = false;
                    newTrack.GetComponent<Game4Grid>().connectedUp = false;
                    newTrack.GetComponent<Game4Grid>().connectedLeft = false;
                    newTrack.GetComponent<Game4Grid>().connectedRight = true;
                    potentialTracks.Add(newTrack);
                }
            }

            //Check Down
            dir = new Vector2(0, -1);
            potentialTrackPos = gridPos + dir;
            if (potentialTrackPos.y >= 0) {
                newTrack = GetTrack(potentialTrackPos);
                if (newTrack.GetComponent<Game4Grid>().isTrack == true && newTrack.GetComponent<Game4Grid>().trackLocked == false) {
                    connectedLeft = false;
                    connectedDown = true;
                    connectedRight = false;

                    newTrack = GetTrack(potentialTrackPos);
                    newTrack.GetComponent<Game4Grid>().trackLocked = true;

                    newTrack.GetComponent<Game4Grid>().connectedUp = true;
                    newTrack.GetComponent<Game4Grid>().connectedLeft = false;
                    newTrack.GetComponent<Game4Grid>().connectedRight = false;
                    newTrack.GetComponent<Game4Grid>().connectedDown = false;
                    potentialTracks.Add(newTrack);
                }
            }

            //Check Right
            dir = new Vector2(1, 0);
            potentialTrackPos = gridPos + dir;
            if (potentialTrackPos.x <= 11) {
                newTrack = GetTrack(potentialTrackPos);
                if (newTrack.GetComponent<Game4Grid>().isTrack == true && newTrack.GetComponent<Game4Grid>().trackLocked == false) {
                    connectedLeft = false;
                    connectedDown = false;
                    connectedRight = true;

                    newTrack = GetTrack(potentialTrackPos);
                    newTrack.GetComponent<Game4Grid>().trackLocked = true;
                    newTrack.GetComponent<Game4Grid>().connectedLeft = true;
                    newTrack.GetComponent<Game4Grid>().connectedUp = false;
                    newTrack.GetComponent<Game4Grid>().connectedRight = false;
                    newTrack.GetComponent<Game4Grid>().connectedDown = false;
                    potentialTracks.Add(newTrack);
                }
            }

            //Select the last track in the list
            newTrack = null;
            if (potentialTracks.Count >= 1) {
                newTrack = potentialTracks[potentialTracks.Count - 1];
                potentialTracks.RemoveAt(potentialTracks.Count - 1);
            }

            //Unlock the other tracks
            if (potentialTracks.Count >= 1) {
                for (int i = 0; i < potentialTracks.Count; i++) {
                    potentialTracks[i].GetComponent<Game4Grid>().trackLocked = false;
                }
            }
        }
        else if (connectedDown) {
            List<GameObject> potentialTracks = new List<GameObject>();

            //Check Left
            Vector2 dir = new Vector2(-1, 0);
            Vector2 potentialTrackPos = gridPos + dir;
            if (potentialTrackPos.x >= 0) {
                newTrack = GetTrack(potentialTrackPos);
                if (newTrack.GetComponent<Game4Grid>().isTrack == true && newTrack.GetComponent<Game4Grid>().trackLocked == false) {
                    connectedUp = false;
                    connectedLeft = true;
                    connectedRight = false;

                    newTrack = GetTrack(potentialTrackPos);
                    newTrack.GetComponent<Game4Grid>().trackLocked = true;

                    newTrack.GetComponent<Game4Grid>().connectedUp = false;
                    newTrack.GetComponent<Game4Grid>().connectedLeft = false;
                    newTrack.GetComponent<Game4Grid>().connectedRight = true;
                    newTrack.GetComponent<Game4Grid>().connectedDown = false;
                    potentialTracks.Add(newTrack);
                }
            }

            //Check Up
            dir = new Vector2(0, 1);
            potentialTrackPos = gridPos + dir;
            if (potentialTrackPos.y <= 5) {
                newTrack = GetTrack(potentialTrackPos);
                if (newTrack.GetComponent<Game4Grid>().isTrack == true && newTrack.GetComponent<Game4Grid>().trackLocked == false) {
                    connectedUp = true;
                    connectedLeft = false;
                    connectedRight = false;

                    newTrack = GetTrack(potentialTrackPos);
                    newTrack.GetComponent<Game4Grid>().trackLocked = true;

                    newTrack.GetComponent<Game4Grid>().connectedDown = true;
                    newTrack.GetComponent<Game4Grid>().connectedUp = false;
                    newTrack.GetComponent<Game4Grid>().connectedLeft = false;
                    newTrack.GetComponent<Game4Grid>().connectedRight = false;
                    potentialTracks.Add(newTrack);
                }
            }

            //Check Right
            dir = new Vector2(1, 0);
            potentialTrackPos = gridPos + dir;
            if (potentialTrackPos.x <= 11) {
                newTrack = GetTrack(potentialTrackPos);
                if (newTrack.GetComponent<Game4Grid>().isTrack == true && newTrack.GetComponent<Game4Grid>().trackLocked == false) {
                    connectedUp = false;
                    connectedLeft = false;
                    connectedRight = true;

                    newTrack = GetTrack(potentialTrackPos);
                    newTrack.GetComponent<Game4Grid>().trackLocked = true;
                    newTrack.GetComponent<Game4Grid>().connectedLeft = true;
                    newTrack.GetComponent<Game4Grid>().connectedUp = false;
                    newTrack.GetComponent<Game4Grid>().connectedRight = false;
                    newTrack.GetComponent<Game4Grid>().connectedDown = false;
                    potentialTracks.Add(newTrack);
                }
            }

            //Select the last track in the list
            newTrack = null;
            if (potentialTracks.Count >= 1) {
                newTrack = potentialTracks[potentialTracks.Count - 1];
                potentialTracks.RemoveAt(potentialTracks.Count - 1);
            }

            //Unlock the other tracks
            if (potentialTracks.Count >= 1) {
                for (int i = 0; i < potentialTracks.Count; i++) {
                    potentialTracks[i].GetComponent<Game4Grid>().trackLocked = false;
                }
            }
        }

        //Set Track Sprite
        if (connectedLeft == true && connectedRight == true) {
            transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = settings.tracks[0];
            transform.GetChild(0).transform.eulerAngles = new Vector3(0, 0, 90);
        }
        if (connectedUp == true && connectedDown == true) {
            transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = settings.tracks[0];
            transform.GetChild(0).transform.eulerAngles = new Vector3(0, 0, 0);
        }
        if (connectedLeft == true && connectedUp == true) {
            transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = settings.tracks[1];
            transform.GetChild(0).transform.eulerAngles = new Vector3(0, 0, 180);
        }
        if (connectedLeft == true && connectedDown == true) {
            transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = settings.tracks[1];
            transform.GetChild(0).transform.eulerAngles = new Vector3(0, 0, 270);
        }
        if (connectedRight == true && connectedUp == true) {
            transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = settings.tracks[1];
            transform.GetChild(0).transform.eulerAngles = new Vector3(0, 0, 90);
        }
        if (connectedRight == true && connectedDown == true) {
            transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = settings.tracks[1];
            transform.GetChild(0).transform.eulerAngles = new Vector3(0, 0, 0);
        }

        // Locks this cell as well, so no later step can route back into it.
        trackLocked = true;

        //Create next Track
        if (newTrack == null) {
            //If the connectedLeft or connectedRight is true
            if (connectedLeft == true || connectedRight == true) {
                transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = settings.tracks[0];
                transform.GetChild(0).transform.eulerAngles = new Vector3(0, 0, 90);
            }

            //If the connectedUp or connectedDown is true
            if (connectedUp == true || connectedDown == true) {
                transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = settings.tracks[0];
                transform.GetChild(0).transform.eulerAngles = new Vector3(0, 0, 0);
            }
        }
        else {
            // Only non-end cells continue the walk; an end cell is finished here instead of
            // running its own GenerateTrack.
            if (newTrack.GetComponent<Game4Grid>().end == false) {
                newTrack.GetComponent<Game4Grid>().GenerateTrack();
                
            }
            else {
                // The end cell is given a right-hand exit, so its sprite joins its entry side to
                // the right: straight when entered from the left, and a turn with the same
                // rotations as the right-up and right-down cases above when entered from above or
                // below.
                newTrack.GetComponent<Game4Grid>().connectedRight = true;
                // The end position closes trackOrder, since the end cell's own GenerateTrack never
                // runs to add it.
                settings.trackOrder.Add(newTrack.transform.position);


                if (newTrack.GetComponent<Game4Grid>().connectedLeft == true) {
                    newTrack.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = settings.tracks[0];
                    newTrack.transform.GetChild(0).transform.eulerAngles = new Vector3(0, 0, 90);
                }

                if (newTrack.GetComponent<Game4Grid>().connectedUp == true) {
                    newTrack.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = settings.tracks[1];
                    newTrack.transform.GetChild(0).transform.eulerAngles = new Vector3(0, 0, 90);
                }

                if (newTrack.GetComponent<Game4Grid>().connectedDown == true) {
                    newTrack.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = settings.tracks[1];
                    newTrack.transform.GetChild(0).transform.eulerAngles = new Vector3(0, 0, 0);
                }

                // Candidates are only taken from track cells, so reaching an end cell here always
                // shows the run button.
                if (newTrack.GetComponent<Game4Grid>().isTrack == true) {
                    settings.runButton.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Linear search of the sibling cells for the first one whose gridPos equals trackPos, using
    /// Unity's approximate Vector2 equality. If none matches, this cell itself is returned, which
    /// is why callers check the board bounds first.
    /// </summary>
    public GameObject GetTrack(Vector2 trackPos) {
        GameObject track = this.gameObject;

        for (int i = 0; i < transform.parent.childCount; i++) {
            if (transform.parent.GetChild(i).GetComponent<Game4Grid>().gridPos == trackPos) {
                track = transform.parent.GetChild(i).gameObject;
                break;
            }
        }

        return track;
    }
}
