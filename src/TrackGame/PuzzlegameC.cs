/*
 * Runs a track-laying puzzle in which the player drags track pieces from a palette, or picks up
 * pieces already placed, and each drop snaps the piece onto a 9-by-5 grid of board cells. Update
 * handles press, drag and release; each release calls GeneratePuzzlePart to place the piece and
 * then CalculateGameIsEnd to walk the track from the start cell. allPuzzles, keyed by grid cell,
 * is the state both methods share, and PosToNum lets a picked-up piece find its own cell again.
 * Once the walk reaches the exit, MoveTrain animates the train over the cells the walk recorded
 * and then destroys this object. Obstacles and the start and end cells come from the PuzzlegameM
 * component on the same object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PuzzlegameC : MonoBehaviour {

	/// <summary>
	/// Anchored position of the drag preview "boardbg/target", read on release to decide where the
	/// piece lands.
	/// </summary>
	Vector2 targetfinalPos;
	Texture2D targetTex;
	GameObject go;

	bool isGeneratePuzzle;
	bool gameisEnd;

	/// <summary>
	/// Piece code being dragged ("LTR", "UTD", "RTD", "LTD", "LTU" or "UTR"); it picks both the
	/// preview texture and the prefab, and becomes the placed object's name.
	/// </summary>
	string CurrentTarget = string.Empty;
	string targetTexPath = "TrackGame/parttex/";
	string partprefabPath = "TrackGame/partprefab/";

	/// <summary>
	/// Full cell size; the grid maths below works in half cells of 49 and steps between cell
	/// centres by 94, which is 98 less a 4-unit overlap.
	/// </summary>
	Vector2 CellSize = new Vector2 (98, 98);
	/// <summary>
	/// Placed pieces keyed by grid cell (column 0..8, row 0..4), holding at most one piece per
	/// cell.
	/// </summary>
	Dictionary<Vector2, GameObject> allPuzzles = new Dictionary<Vector2, GameObject> ();
	/// <summary>
	/// Maps a snapped anchored position back to its grid cell, so a placed piece can be removed
	/// from allPuzzles using only its own RectTransform position.
	/// </summary>
	Dictionary<Vector2, Vector2> PosToNum = new Dictionary<Vector2, Vector2> ();
	/// <summary>
	/// Filled by CalculateGameIsEnd with the anchored position of each cell the train passes,
	/// paired index by index with trainRot.
	/// </summary>
	List<Vector2> trainPath = new List<Vector2> ();
	List<string> trainRot = new List<string> ();

	void Update () {
		if (!gameisEnd) {
			if (Input.GetMouseButton (0)) {
				// While the preview is shown, a drag is in progress, so it follows the pointer
				// instead of raycasting for a new piece.
				if (transform.Find ("boardbg/target").gameObject.activeSelf) {
					transform.Find ("boardbg/target").position = Camera.main.ScreenToWorldPoint (Input.mousePosition);
					targetfinalPos = transform.Find ("boardbg/target").GetComponent<RectTransform> ().anchoredPosition;
					// ScreenToWorldPoint carries the camera's depth into z; writing the 3D
					// anchored position back with z 0 keeps x and y and flattens the preview onto
					// the board.
					transform.Find ("boardbg/target").GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (targetfinalPos.x, targetfinalPos.y, 0);
				} else {
					RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.mousePosition), Vector2.zero);
					// Only colliders tagged "puzzlepart" start a drag; names "part_…" are palette
					// items and the bare codes are pieces already on the board.
					if (hit.collider != null && hit.collider.gameObject.tag == "puzzlepart") {
						if (hit.collider.gameObject.name == "part_leftright" || hit.collider.gameObject.name == "LTR") {
							AudioManager.instance.PlayButtonSound ();
							CurrentTarget = "LTR";
							targetTex = Resources.Load (targetTexPath + "LTR") as Texture2D;
							transform.Find ("boardbg/target").GetComponent<Image> ().sprite = Sprite.Create (targetTex, new Rect (0, 0, targetTex.width, targetTex.height), new Vector2 (0.5f, 0.5f));
							transform.Find ("boardbg/target").position = hit.collider.transform.position;
							transform.Find ("boardbg/target").gameObject.SetActive (true);
							isGeneratePuzzle = true;

							// Picking up a placed piece lifts it off the board: its position looks
							// up its cell in PosToNum, and the piece leaves allPuzzles before
							// being destroyed, so the walk no longer sees it.
							if (hit.collider.gameObject.name == "LTR") {
								allPuzzles.Remove (PosToNum [hit.collider.gameObject.GetComponent<RectTransform> ().anchoredPosition]);
								Destroy (hit.collider.gameObject);
							}
						} else if (hit.collider.gameObject.name == "part_updown" || hit.collider.gameObject.name == "UTD") {
							AudioManager.instance.PlayButtonSound ();
							CurrentTarget = "UTD";
							targetTex = Resources.Load (targetTexPath + "UTD") as Texture2D;
							transform.Find ("boardbg/target").GetComponent<Image> ().sprite = Sprite.Create (targetTex, new Rect (0, 0, targetTex.width, targetTex.height), new Vector2 (0.5f, 0.5f));
							transform.Find ("boardbg/target").position = hit.collider.transform.position;
							transform.Find ("boardbg/target").gameObject.SetActive (true);
							isGeneratePuzzle = true;

							if (hit.collider.gameObject.name == "UTD") {
								allPuzzles.Remove (PosToNum [hit.collider.gameObject.GetComponent<RectTransform> ().anchoredPosition]);
								Destroy (hit.collider.gameObject);
							}
						} else if (hit.collider.gameObject.name == "part_rightdown" || hit.collider.gameObject.name == "RTD") {
							AudioManager.instance.PlayButtonSound ();
							CurrentTarget = "RTD";
							targetTex = Resources.Load (targetTexPath + "RTD") as Texture2D;
							transform.Find ("boardbg/target").GetComponent<Image> ().sprite = Sprite.Create (targetTex, new Rect (0, 0, targetTex.width, targetTex.height), new Vector2 (0.5f, 0.5f));
							transform.Find ("boardbg/target").position = hit.collider.transform.position;
							transform.Find ("boardbg/target").gameObject.SetActive (true);
							isGeneratePuzzle = true;

							if (hit.collider.gameObject.name == "RTD") {
								allPuzzles.Remove (PosToNum [hit.collider.gameObject.GetComponent<RectTransform> ().anchoredPosition]);
								Destroy (hit.collider.gameObject);
							}
						} else if (hit.collider.gameObject.name == "part_leftdown" || hit.collider.gameObject.name == "LTD") {
							AudioManager.instance.PlayButtonSound ();
							CurrentTarget = "LTD";
							targetTex = Resources.Load (targetTexPath + "LTD") as Texture2D;
							transform.Find ("boardbg/target").GetComponent<Image> ().sprite = Sprite.Create (targetTex, new Rect (0, 0, targetTex.width, targetTex.height), new Vector2 (0.5f, 0.5f));
							transform.Find ("boardbg/target").position = hit.collider.transform.position;
							transform.Find ("boardbg/target").gameObject.SetActive (true);
							isGeneratePuzzle = true;

							if (hit.collider.gameObject.name == "LTD") {
								allPuzzles.Remove (PosToNum [hit.collider.gameObject.GetComponent<RectTransform> ().anchoredPosition]);
								Destroy (hit.collider.gameObject);
							}
						} else if (hit.collider.gameObject.name == "part_leftup" || hit.collider.gameObject.name == "LTU") {
							AudioManager.instance.PlayButtonSound ();
							CurrentTarget = "LTU";
							targetTex = Resources.Load (targetTexPath + "LTU") as Texture2D;
							transform.Find ("boardbg/target").GetComponent<Image> ().sprite = Sprite.Create (targetTex, new Rect (0, 0, targetTex.width, targetTex.height), new Vector2 (0.5f, 0.5f));
							transform.Find ("boardbg/target").position = hit.collider.transform.position;
							transform.Find ("boardbg/target").gameObject.SetActive (true);
							isGeneratePuzzle = true;

							if (hit.collider.gameObject.name == "LTU") {
								allPuzzles.Remove (PosToNum [hit.collider.gameObject.GetComponent<RectTransform> ().anchoredPosition]);
								Destroy (hit.collider.gameObject);
							}
						} else if (hit.collider.gameObject.name == "part_upright" || hit.collider.gameObject.name == "UTR") {
							AudioManager.instance.PlayButtonSound ();
							CurrentTarget = "UTR";
							targetTex = Resources.Load (targetTexPath + "UTR") as Texture2D;
							transform.Find ("boardbg/target").GetComponent<Image> ().sprite = Sprite.Create (targetTex, new Rect (0, 0, targetTex.width, targetTex.height), new Vector2 (0.5f, 0.5f));
							transform.Find ("boardbg/target").position = hit.collider.transform.position;
							transform.Find ("boardbg/target").gameObject.SetActive (true);
							isGeneratePuzzle = true;

							if (hit.collider.gameObject.name == "UTR") {
								allPuzzles.Remove (PosToNum [hit.collider.gameObject.GetComponent<RectTransform> ().anchoredPosition]);
								Destroy (hit.collider.gameObject);
							}
						}
						// Records the preview's start position, so a click and release without any
						// drag still drops the piece where it was picked up.
						targetfinalPos = transform.Find ("boardbg/target").GetComponent<RectTransform> ().anchoredPosition;
					}
				}

			}
			// On release a pending piece is placed, and the end check runs only after a placement,
			// so the walk always sees the latest board.
			if (Input.GetMouseButtonUp (0)) {
				if (isGeneratePuzzle) {
					GeneratePuzzlePart (targetfinalPos);
					isGeneratePuzzle = false;
					if (CalculateGameIsEnd ()) {
						gameisEnd = true;
						transform.Find ("boardbg/point_begin").GetComponent<Image> ().DOFade (0, 2f);
						transform.Find ("boardbg/point_end").GetComponent<Image> ().DOFade (0, 2f);
						StartCoroutine (MoveTrain (0.5f));

						AudioManager.instance.PlaySound ("track_train_sound");
					}
				}
				// The preview is hidden on every release, so the next press goes back to the
				// raycast branch.
				transform.Find ("boardbg/target").gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Snaps an anchored drop position to a grid cell, rejects drops off the board or onto
	/// obstacles with the "wrong" sound, replaces any piece already in that cell and instantiates
	/// the dragged prefab there.
	/// </summary>
	void GeneratePuzzlePart (Vector2 targetPos) {

		Vector2 allPuzzleReallyPos = Vector2.zero;
		Vector2 pointKey = Vector2.zero;
		string row = string.Empty;

		// Converts to half-cell indices: y = 150 gives (int)(150/49 + 1) = (int)4.06 = 4. The cast
		// truncates toward zero, so any value above -98 still yields index 0.
		int y_index = (int)(targetPos.y / 49f + 1);
		int x_index = (int)(targetPos.x / 49f + 1);

		// Indices 0..19 across and 0..11 up are accepted, which means x below 931 and y below 539.
		if (x_index < 0 || x_index > 19 || y_index < 0 || y_index > 11) {
			AudioManager.instance.PlaySound ("wrong");
			return;
		}

		// Each column takes two half-cell indices, with the first and last taking three; x_index 4
		// falls in column 1, centred at 49*3 - 4 = 143, and each further column adds 94.
		if (x_index >= 0 && x_index < 3) {
			allPuzzleReallyPos.x = CellSize.x / 2;
			pointKey.x = 0;
		} else if (x_index >= 3 && x_index < 5) {
			allPuzzleReallyPos.x = CellSize.x / 2 * 3 - 4;
			pointKey.x = 1;
		} else if (x_index >= 5 && x_index < 7) {
			allPuzzleReallyPos.x = CellSize.x / 2 * 5 - 8;
			pointKey.x = 2;
		} else if (x_index >= 7 && x_index < 9) {
			allPuzzleReallyPos.x = CellSize.x / 2 * 7 - 12;
			pointKey.x = 3;
		} else if (x_index >= 9 && x_index < 11) {
			allPuzzleReallyPos.x = CellSize.x / 2 * 9 - 16;
			pointKey.x = 4;
		} else if (x_index >= 11 && x_index < 13) {
			allPuzzleReallyPos.x = CellSize.x / 2 * 11 - 20;
			pointKey.x = 5;
		} else if (x_index >= 13 && x_index < 15) {
			allPuzzleReallyPos.x = CellSize.x / 2 * 13 - 24;
			pointKey.x = 6;
		} else if (x_index >= 15 && x_index < 17) {
			allPuzzleReallyPos.x = CellSize.x / 2 * 15 - 28;
			pointKey.x = 7;
		} else if (x_index >= 17 && x_index <= 19) {
			allPuzzleReallyPos.x = CellSize.x / 2 * 17 - 32;
			pointKey.x = 8;
		}

		// Rows follow the same pattern with an extra 6 units down: row 0 sits at 43, row 1 at 147
		// - 10 = 137. The row name also picks the parent container the piece is put under.
		if (y_index >= 0 && y_index < 3) {
			allPuzzleReallyPos.y = CellSize.y / 2 - 6;
			pointKey.y = 0;
			row = "first";
		} else if (y_index >= 3 && y_index < 5) {
			allPuzzleReallyPos.y = CellSize.y / 2 * 3 - 6 - 4;
			pointKey.y = 1;
			row = "second";
		} else if (y_index >= 5 && y_index < 7) {
			allPuzzleReallyPos.y = CellSize.y / 2 * 5 - 6 - 8;
			pointKey.y = 2;
			row = "third";
		} else if (y_index >= 7 && y_index < 9) {
			allPuzzleReallyPos.y = CellSize.y / 2 * 7 - 6 - 12;
			pointKey.y = 3;
			row = "fourth";
		} else if (y_index >= 9 && y_index < 12) {
			allPuzzleReallyPos.y = CellSize.y / 2 * 9 - 6 - 16;
			pointKey.y = 4;
			row = "fifth";
		}

		// The position is recorded before the obstacle check, so every snapped position that
		// Update can later read from a placed piece already has an entry.
		if (!PosToNum.ContainsKey (allPuzzleReallyPos)) {
			PosToNum.Add (allPuzzleReallyPos, pointKey);
		}
      
        if (transform.GetComponent<PuzzlegameM> ().GetObstaclesNum ().Contains (pointKey)) {
        	AudioManager.instance.PlaySound ("wrong");
        	return;
        }

		// Dropping onto an occupied cell replaces the old piece rather than stacking on it.
		if (allPuzzles.ContainsKey (pointKey)) {
			Destroy (allPuzzles [pointKey]);
			allPuzzles.Remove (pointKey);
		}

		switch (CurrentTarget) {
		case "LTR":
			go = Instantiate (Resources.Load (partprefabPath + "LTR") as GameObject);
			break;
		case "UTD":
			go = Instantiate (Resources.Load (partprefabPath + "UTD") as GameObject);
			break;
		case "LTD":
			go = Instantiate (Resources.Load (partprefabPath + "LTD") as GameObject);
			break;
		case "RTD":
			go = Instantiate (Resources.Load (partprefabPath + "RTD") as GameObject);
			break;
		case "LTU":
			go = Instantiate (Resources.Load (partprefabPath + "LTU") as GameObject);
			break;
		case "UTR":
			go = Instantiate (Resources.Load (partprefabPath + "UTR") as GameObject);
			break;
		}

		// The new piece is named with its code because both Update and CalculateGameIsEnd identify
		// pieces by name.
		go.transform.SetParent (transform.Find ("boardbg/" + row));
		go.name = CurrentTarget;
		go.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (allPuzzleReallyPos.x, allPuzzleReallyPos.y, 0);
		// Scale is reset to 1 after reparenting, so the piece keeps its prefab size under the row
		// container.
		go.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);

		allPuzzles.Add (pointKey, go);
		AudioManager.instance.PlaySound ("correct_prompt");
	}

	/// <summary>
	/// Walks the track from column 0 of the start row (the y of GetRandomStartandEndPos) heading
	/// right, following each piece to its next cell and heading, and returns true once the track
	/// leaves the grid downward below the end column (its x). A gap, or a piece that cannot accept
	/// the current heading, returns false. The walk is capped at allPuzzles.Count steps, so a
	/// closed loop of pieces cannot run forever.
	/// </summary>
	bool CalculateGameIsEnd () {
		Vector2 startAndEnd = transform.GetComponent<PuzzlegameM> ().GetRandomStartandEndPos ();
		Vector2 assumeNextPos = new Vector2 (0, startAndEnd.y);
		// Both lists are rebuilt on every check and only mean anything after a true result.
		trainPath.Clear ();
		trainRot.Clear ();
		string curRot = "right";

		// Worked example: start row 2, end column 0. LTD at (0,2) entered heading right turns down
		// to (0,1); UTD there leads to (0,0); another UTD leads to (0,-1) heading down, which
		// matches the exit and returns true with three path entries.
		for (int i = 0; i < allPuzzles.Count; i++) {
			if (allPuzzles.ContainsKey (assumeNextPos)) {
				// The cell is added to the path before its piece is checked, so on a false return
				// trainPath may hold one more entry than trainRot.
				trainPath.Add (allPuzzles [assumeNextPos].GetComponent<RectTransform> ().anchoredPosition);
				switch (allPuzzles [assumeNextPos].name) {
				case "LTD":
					if (curRot == "right") {
						assumeNextPos = new Vector2 (assumeNextPos.x, assumeNextPos.y - 1);
						curRot = "down";
					} else if (curRot == "up") {
						assumeNextPos = new Vector2 (assumeNextPos.x - 1, assumeNextPos.y);
						curRot = "left";
					} else {
						return false;
					}
					break;

				case "LTR":
					if (curRot == "right") {
						assumeNextPos = new Vector2 (assumeNextPos.x + 1, assumeNextPos.y);
						curRot = "right";
					} else if (curRot == "left") {
						assumeNextPos = new Vector2 (assumeNextPos.x - 1, assumeNextPos.y);
						curRot = "left";
					} else {
						return false;
					}
					break;

				case "LTU":
					if (curRot == "right") {
						assumeNextPos = new Vector2 (assumeNextPos.x, assumeNextPos.y + 1);
						curRot = "up";
					} else if (curRot == "down") {
						assumeNextPos = new Vector2 (assumeNextPos.x - 1, assumeNextPos.y);
						curRot = "left";
					} else {
						return false;
					}
					break;

				case "RTD":
					if (curRot == "up") {
						assumeNextPos = new Vector2 (assumeNextPos.x + 1, assumeNextPos.y);
						curRot = "right";
					} else if (curRot == "left") {
						assumeNextPos = new Vector2 (assumeNextPos.x, assumeNextPos.y - 1);
						curRot = "down";
					} else {
						return false;
					}
					break;

				case "UTD":
					if (curRot == "up") {
						assumeNextPos = new Vector2 (assumeNextPos.x, assumeNextPos.y + 1);
						curRot = "up";
					} else if (curRot == "down") {
						assumeNextPos = new Vector2 (assumeNextPos.x, assumeNextPos.y - 1);
						curRot = "down";
					} else {
						return false;
					}
					break;

				case "UTR":
					if (curRot == "down") {
						assumeNextPos = new Vector2 (assumeNextPos.x + 1, assumeNextPos.y);
						curRot = "right";
					} else if (curRot == "left") {
						assumeNextPos = new Vector2 (assumeNextPos.x, assumeNextPos.y + 1);
						curRot = "up";
					} else {
						return false;
					}
					break;
				}

				// Heading after leaving this cell, which MoveTrain uses to choose the train sprite
				// for that step.
				trainRot.Add (curRot);

				// Row -1 lies just below row 0, so this is the train leaving the board at the end
				// column.
				if (assumeNextPos == new Vector2 (startAndEnd.x, -1) && curRot == "down") {
					return true;
				}
			} else {
				return false;
			}
		}

		return false;
	}

	/// <summary>
	/// Moves the train through each recorded cell, one tween every waittime seconds, raised 25
	/// units above the cell's position. When each tween finishes it shows the one sprite facing
	/// that step's exit heading. It then sends the train 50 below the last cell, and at the end
	/// shows the star, fades the background and destroys this object. Its callers only start it
	/// after CalculateGameIsEnd returns true, and that result needs at least one step, so trainPath
	/// is never empty here.
	/// </summary>
	IEnumerator MoveTrain (float waittime) {

		for (int i = 0; i < trainPath.Count; i++) {
            switch (trainRot[i])
            {
                case "down":
                    {
                        transform.Find("boardbg/train").GetComponent<RectTransform>().DOAnchorPos(new Vector2(trainPath[i].x, trainPath[i].y + 25), waittime).SetEase(Ease.Linear)
                            .OnComplete(()=>
                            {
                                transform.Find("boardbg/train/train_right").gameObject.SetActive(false);
                                transform.Find("boardbg/train/train_left").gameObject.SetActive(false);
                                transform.Find("boardbg/train/train_up").gameObject.SetActive(false);
                                transform.Find("boardbg/train/train_down").gameObject.SetActive(true);
                            });
                    }
                    break;
                case "right": {
                        transform.Find("boardbg/train").GetComponent<RectTransform>().DOAnchorPos(new Vector2(trainPath[i].x, trainPath[i].y + 25), waittime).SetEase(Ease.Linear)
                            .OnComplete(() =>
                            {
                                transform.Find("boardbg/train/train_right").gameObject.SetActive(true);
                                transform.Find("boardbg/train/train_left").gameObject.SetActive(false);
                                transform.Find("boardbg/train/train_up").gameObject.SetActive(false);
                                transform.Find("boardbg/train/train_down").gameObject.SetActive(false);
                            });
                    }
                    break;
                case "left":
                    {
                        transform.Find("boardbg/train").GetComponent<RectTransform>().DOAnchorPos(new Vector2(trainPath[i].x, trainPath[i].y + 25), waittime).SetEase(Ease.Linear)
                            .OnComplete(() =>
                            {
                                transform.Find("boardbg/train/train_right").gameObject.SetActive(false);
                                transform.Find("boardbg/train/train_left").gameObject.SetActive(true);
                                transform.Find("boardbg/train/train_up").gameObject.SetActive(false);
                                transform.Find("boardbg/train/train_down").gameObject.SetActive(false);
                            });
                    }
                    break;
                case "up":
                    {
                        transform.Find("boardbg/train").GetComponent<RectTransform>().DOAnchorPos(new Vector2(trainPath[i].x, trainPath[i].y + 25), waittime).SetEase(Ease.Linear)
                            .OnComplete(() =>
                            {
                                transform.Find("boardbg/train/train_right").gameObject.SetActive(false);
                                transform.Find("boardbg/train/train_left").gameObject.SetActive(false);
                                transform.Find("boardbg/train/train_up").gameObject.SetActive(true);
                                transform.Find("boardbg/train/train_down").gameObject.SetActive(false);
                            });
                    }
                    break;
            }

			// Waiting the same time as the tween lasts lets each move finish before the next tween
			// starts.
			yield return new WaitForSeconds (waittime);
		}

		// The last move always heads down, since a successful walk ends heading down, so the down
		// sprite is shown before it starts.
		transform.Find ("boardbg/train/train_right").gameObject.SetActive (false);
		transform.Find ("boardbg/train/train_left").gameObject.SetActive (false);
		transform.Find ("boardbg/train/train_up").gameObject.SetActive (false);
		transform.Find ("boardbg/train/train_down").gameObject.SetActive (true);

		transform.Find("boardbg/train").GetComponent<RectTransform>().DOAnchorPos(new Vector2(trainPath[trainPath.Count-1].x, trainPath[trainPath.Count-1].y - 50), waittime).SetEase(Ease.Linear)
			.OnComplete(()=>
			{
				AudioManager.instance.PlaySound ("game_completion_sound");
				ADManager.instance.ShowNativeAd2 ("levelup", new Rect (Screen.width / 4f, Screen.height / 4f, Screen.width / 2f, Screen.height / 2f));
				transform.Find ("star_blue").gameObject.SetActive (true);

				// The object is deactivated and destroyed only after the 3-second fade, so the
				// completion screen stays visible until then.
				transform.Find ("bg").GetComponent<Image> ().DOFade (1, 3f).OnComplete (() => {
					ADManager.instance.HideNativeAd ();
					gameObject.SetActive (false);
					Destroy(gameObject);
				});
			});

	}
}
