/*
 * Finds a chain of at least three same-colour pieces to suggest as a hint. GetHintPieces scans
 * filled, non-leaf normal pieces without vines and grows a chain from each one through FindHints.
 * It keeps the longest chain, which Hint and CanShowHint then expose.
 */
using System.Collections.Generic;
using UnityEngine;

public class HintHandler : MonoBehaviour {
	[SerializeField]
	private Transform pivot;

	private List<Board> hint = new List<Board>();
	public bool IsFindedHint { get; private set; }
	public bool IsPlaying { get; private set; }

	public void GetHintPieces(List<Board> _board) {
		List<HintData> hintList = new List<HintData>();
		List<Board> tempHint = null;

		hint.Clear();

		for (int i = 0; i < _board.Count; i++) {
			if (!_board[i].IsFilled) {
				continue;
			}

			if (!(_board[i].PD is NormalPiece)) {
				continue;
			}

			if (_board[i].PD is LeafPiece) {
				continue;
			}

			if (_board[i].VineInfo >= 0) {
				continue;
			}

			// A piece already inside an earlier chain is not used as a new starting point.
			if (IsContain(hintList, _board[i])) {
				continue;
			}

			tempHint = FindHints(_board[i]);
			
			if (tempHint.Count >= 3) {
				hintList.Add(new HintData(tempHint));
			}
		}


		// Sorts by length, longest first. List.Sort is not stable, so chains of equal length come
		// out in no set order.
		hintList.Sort(
			(HintData a, HintData b)=> {
			if (a.pieceCount > b.pieceCount) {
				return -1;
			} else if (a.pieceCount < b.pieceCount) {
				return 1;
			} else {
				return 0;
			}
		});


		if (hintList.Count > 0) {
			IsFindedHint = true;
			// When nothing qualifies, hint stays empty from the Clear above, so CanShowHint
			// returns false.
			hint = hintList[0].pieceList;
		} else {
			IsFindedHint = false;
		}
	}

	/// <summary>The chain GetHintPieces kept, which the board lights as the hint.</summary>
	public List<Board> Hint { get { return hint; } }

	public bool CanShowHint() {
		return hint.Count > 0;
	}

	#region 피스 체크

	private bool IsContain(List<HintData> _hintList, Board _board) {
		for (int i = 0; i < _hintList.Count; i++) {
			if (_hintList[i].IsContain(_board)) {
				return true;
			}
		}

		return false;
	}
	#endregion


	#region 힌트 피스 찾기

	private List<Board> FindHints(Board _piece) {
		List<Board> hint = new List<Board>();
		hint.Add(_piece);
		FindNeighbor(hint, _piece);
		return hint;
	}

	/// <summary>
	/// Follows the first qualifying neighbour and then ignores the rest, so the result is a single
	/// path, not the whole same-colour cluster. If A touches both B and D, only one of them is
	/// taken. A neighbour qualifies only if it is filled, matchable, free of vines and the same
	/// colour as the current piece.
	/// </summary>
	private void FindNeighbor(List<Board> _hint, Board _piece) {
		for (int i = 0; i < _piece.Neighbours.Count; i++) {
			if (_hint.Contains(_piece.Neighbours[i])) {
				continue;
			}

			if (!_piece.Neighbours[i].IsFilled) {
				continue;
			}

			if (!_piece.Neighbours[i].IsMatchable) {
				continue;
			}

			if (_piece.Neighbours[i].VineInfo >= 0) {
				continue;
			}

			if (_piece.Neighbours[i].ColorIndex != _piece.ColorIndex) {
				continue;
			}

			_hint.Add(_piece.Neighbours[i]);

			FindNeighbor(_hint, _piece.Neighbours[i]);
			break;
		}

	}
	#endregion
}
