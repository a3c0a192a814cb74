/*
 * Holds one candidate hint chain. pieceCount is set at construction and is not updated by later
 * list changes. The list constructor keeps the caller's list rather than a copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class HintData {
	public int pieceCount; 
	public List<Board> pieceList;

	public HintData() {
		pieceCount = 0;
		pieceList = new List<Board>();
	}

	public HintData(List<Board> _pieceList) {
		pieceList = _pieceList;
		
		pieceCount = pieceList.Count;
	}

	public void Init() {
		pieceCount = 0;
		pieceList.Clear();
	}

	public bool IsContain(Board _board) {
		return pieceList.Contains(_board);
	}
}
