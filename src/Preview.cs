/*
 * Builds a highlight preview of what a selected chain of boards will clear. UpdatePreView first
 * clears the old preview. It then scores the special pieces in the chain to choose a power,
 * gathers the affected rows and columns into PreviewData groups, and shows them. A special piece
 * hit by a line sweep chains into the crossing line. Along the way each wooden-bowl panel gets an
 * integer total in previewData for the hits it would take. Init removes the highlights and by
 * default clears those totals.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One group of boards highlighted together, plus the power that reaches them. NONE marks the
/// selected chain itself.
/// </summary>
public class PreviewData {
    public PERFORMPOWER curPerformPower;
    public List<Board>  curPreviewBoards;

    public PreviewData()
    {
        curPerformPower = PERFORMPOWER.NONE;
        curPreviewBoards = new List<Board>();
    }

    public PreviewData(PERFORMPOWER _performPower, List<Board> _previewBoards)
    {
        curPerformPower = _performPower;
        curPreviewBoards = _previewBoards;
    }

    /// <summary>
    /// Turns off every highlight in the group and empties its list. With isDataInit it also sets
    /// each board's Panel.previewData to null; that line has no null check, so every board then
    /// needs a Panel.
    /// </summary>
    public void Init(bool isDataInit)
    {
        curPerformPower = PERFORMPOWER.NONE;
        for (int i = 0; i < curPreviewBoards.Count; ++i) {
            if (curPreviewBoards[i].Panel != null)
                curPreviewBoards[i].Panel.OnPreView(false);
            if (curPreviewBoards[i].Piece != null)
                curPreviewBoards[i].Piece.OnPreView(false, true);
            
            if (isDataInit)
                curPreviewBoards[i].Panel.previewData = null;
        }
        curPreviewBoards.Clear();
    }

    /// <summary>
    /// Power groups highlight each board's panel and piece. The chain group only highlights boards
    /// that have a panel, a panel definition and a piece, and lets that definition draw the panel
    /// highlight.
    /// </summary>
    public void ShowPreView()
    {
        for (int i = 0; i < curPreviewBoards.Count; ++i) {
            if (curPerformPower != PERFORMPOWER.NONE) {
                if (curPreviewBoards[i].Panel != null)
                    curPreviewBoards[i].Panel.OnPreView(true);
                if (curPreviewBoards[i].Piece != null)
                    curPreviewBoards[i].Piece.OnPreView(true, true);
            }
            else {
                if (curPreviewBoards[i].Panel != null &&
                    curPreviewBoards[i].Panel.PND != null && curPreviewBoards[i].Piece != null)
                {
                    curPreviewBoards[i].Panel.PND.OnPreView(curPreviewBoards[i].Panel, true);
                    curPreviewBoards[i].Piece.OnPreView(true, true);
                }
            }
        }
    }
}

public class Preview {
    /// <summary>
    /// Weighted count of specials in the chain: 2 per line piece and 3 per cross piece.
    /// </summary>
    int                         selectedSpecialCount;
    PERFORMPOWER                performPower;

    List<PreviewData>           previewBoards;

    /// <summary>
    /// The chain's special boards. They are taken out of every direction list, so the pieces that
    /// fire are not also shown as hit.
    /// </summary>
    List<Board>                 pivotList;
    /// <summary>
    /// The chain itself. The first PreviewData group holds this same list, so clearing that group
    /// empties it.
    /// </summary>
    List<Board>                 selectedList;
    
    public Preview()
    {
        selectedSpecialCount    = 0;
        performPower            = PERFORMPOWER.NONE;
        previewBoards           = new List<PreviewData>();
        pivotList               = new List<Board>();
        selectedList            = new List<Board>();
    }
     
    public void Init(bool isDataInit = true)
    {
        selectedSpecialCount    = 0;
        performPower            = PERFORMPOWER.NONE;

        for (int i = 0; i < previewBoards.Count; ++i)
            previewBoards[i].Init(isDataInit);
        previewBoards.Clear();
        pivotList.Clear();
        selectedList.Clear();
    }

    public void UpdatePreView(List<Board> _board)
    {
        // Clears the previous groups and bowl totals before new totals are counted.
        Init();
        CalcSpecialCount(_board);

        // The chain is copied, so the first group does not hold the caller's list.
        selectedList.AddRange(_board);

        for (int i = 0; i < _board.Count; ++i) {
            if (_board[i].PND is WoodenBowlPanel) {
                // Each bowl in the chain starts at the chain length. Example: in a 5-board chain a
                // bowl starts at 5, and a row sweep through it adds 5 for 10.
                _board[i].Panel.previewData = _board.Count;
            }
        }

        previewBoards.Add(new PreviewData(PERFORMPOWER.NONE, selectedList));
        if (performPower == PERFORMPOWER.CROSS) {
            // Every sweep starts at the chain's last board. An empty chain leaves the power at
            // NONE, so none of these branches index into it.
            FindPreviewBoard(GetDirectionBoards(_board[_board.Count - 1], PERFORMPOWER.HORIZONTAL), PERFORMPOWER.HORIZONTAL);
            FindPreviewBoard(GetDirectionBoards(_board[_board.Count - 1], PERFORMPOWER.VERTICAL), PERFORMPOWER.VERTICAL);
        }
        else if (performPower == PERFORMPOWER.CROSSTRIPLE) {
            // Covers three rows (the end board's, above and below) and three columns (its own,
            // right and left). A neighbour missing at the edge makes GetDirectionBoards return
            // null, and FindPreviewBoard skips that.
            FindPreviewBoard(GetDirectionBoards(_board[_board.Count - 1], PERFORMPOWER.HORIZONTAL), PERFORMPOWER.HORIZONTAL);
            FindPreviewBoard(GetDirectionBoards(_board[_board.Count - 1].Top, PERFORMPOWER.HORIZONTAL), PERFORMPOWER.HORIZONTAL);
            FindPreviewBoard(GetDirectionBoards(_board[_board.Count - 1].Bottom, PERFORMPOWER.HORIZONTAL), PERFORMPOWER.HORIZONTAL);

            FindPreviewBoard(GetDirectionBoards(_board[_board.Count - 1], PERFORMPOWER.VERTICAL), PERFORMPOWER.VERTICAL);
            FindPreviewBoard(GetDirectionBoards(_board[_board.Count - 1].Right, PERFORMPOWER.VERTICAL), PERFORMPOWER.VERTICAL);
            FindPreviewBoard(GetDirectionBoards(_board[_board.Count - 1].Left, PERFORMPOWER.VERTICAL), PERFORMPOWER.VERTICAL);
        }
        else if (performPower == PERFORMPOWER.BOARD_ALL) {
            // Scores of 8 or more preview every filled board directly, with no chaining and no
            // bowl totals.
            previewBoards.Add(new PreviewData(performPower, JMFUtils.GM.GetFilledBoards()));
        }
        else if (performPower == PERFORMPOWER.HORIZONTAL || performPower == PERFORMPOWER.VERTICAL) {
            FindPreviewBoard(GetDirectionBoards(_board[_board.Count - 1], performPower), performPower);
        }

        ShowPreView();
    }

    /// <summary>
    /// The check keeps duplicates out, so a board is removed only once per direction list.
    /// </summary>
    void AddPivot(Board _target)
    {
        if (!pivotList.Contains(_target))
            pivotList.Add(_target);
    }

    /// <summary>
    /// Each line or cross piece on the line that is not already IsPreview is marked as hit. Its
    /// previewData gets the line-piece type it will fire, and the crossing line is searched the
    /// same way. Example: a vertical piece hit by a row sweep also previews its column. Each line's
    /// group is added after the groups it set off.
    /// </summary>
    void FindPreviewBoard(List<Board> _boards, PERFORMPOWER _power)
    {
        // A null list comes from a missing edge neighbour.
        if (_boards == null)
            return;

        for(int i = 0; i < _boards.Count; ++i) {
            if (_boards[i].PD is VerticalPiece || _boards[i].PD is HorizontalPiece || _boards[i].PD is CrossPiece) {
                if (_boards[i].Piece.IsPreview)
                    continue;

                _boards[i].Piece.SpecialHitOn(true);
                _boards[i].Piece.previewData = oppPieceDefinition(_power);
                FindPreviewBoard(GetDirectionBoards(_boards[i], oppPerformPower(_power)), oppPerformPower(_power));
            }
        }


        previewBoards.Add(new PreviewData(_power, _boards));
    }

    /// <summary>
    /// Swaps horizontal and vertical; any other power gives NONE.
    /// </summary>
    PERFORMPOWER oppPerformPower(PERFORMPOWER _in)
    {
        if (_in == PERFORMPOWER.HORIZONTAL)
            return PERFORMPOWER.VERTICAL;
        if (_in == PERFORMPOWER.VERTICAL)
            return PERFORMPOWER.HORIZONTAL;
        return PERFORMPOWER.NONE;
    }

    /// <summary>
    /// A horizontal sweep maps to VerticalPiece and a vertical one to HorizontalPiece, i.e. the
    /// piece that fires across the line. Other powers give null.
    /// </summary>
    PieceDefinition oppPieceDefinition(PERFORMPOWER _in)
    {
        if (_in == PERFORMPOWER.HORIZONTAL)
            return JMFUtils.GM.GetPieceType<VerticalPiece>();
        if (_in == PERFORMPOWER.VERTICAL)
            return JMFUtils.GM.GetPieceType<HorizontalPiece>();
        return null;
    }

    void ShowPreView()
    {
        for (int i = 0; i < previewBoards.Count; ++i) {
            previewBoards[i].ShowPreView();
        }
    }

    /// <summary>
    /// Trace: a horizontal piece, a vertical piece and a cross piece give 2+2+3 = 7, so
    /// CROSSTRIPLE. A single line piece keeps its own direction at 2. The thresholds are checked
    /// after every board.
    /// </summary>
    void CalcSpecialCount(List<Board> _board)
    {
        for (int i = 0; i < _board.Count; ++i) {
            if (_board[i].PD is HorizontalPiece) {
                performPower = PERFORMPOWER.HORIZONTAL;
                selectedSpecialCount += 2;
                AddPivot(_board[i]);
            }
            else if (_board[i].PD is VerticalPiece) {
                performPower = PERFORMPOWER.VERTICAL;
                selectedSpecialCount += 2;
                AddPivot(_board[i]);
            }
            else if (_board[i].PD is CrossPiece) {
                performPower = PERFORMPOWER.CROSS;
                selectedSpecialCount += 3;
                AddPivot(_board[i]);
            }

            // The count only rises, so once it reaches 4 these thresholds override the per-piece
            // power set above.
            if (selectedSpecialCount >= 8)
                performPower = PERFORMPOWER.BOARD_ALL;
            else if (selectedSpecialCount >= 6)
                performPower = PERFORMPOWER.CROSSTRIPLE;
            else if (selectedSpecialCount >= 4)
                performPower = PERFORMPOWER.CROSS;
        }
    }

    /// <summary>
    /// Collects the pivot's row (left, then right) or column (up, then down). Any bowl panel on the
    /// pivot or on the line gets 5 added to its previewData, with null counted as 0. A null pivot
    /// returns null.
    /// </summary>
    List<Board> GetDirectionBoards(Board _pivot, PERFORMPOWER _performPower)
    {
        List<Board> list = new List<Board>();

        if (_pivot == null)
            return null;

        if (_performPower == PERFORMPOWER.HORIZONTAL) {
            list.AddRange(_pivot.GetBoardsInDirection(JMF_DIRECTION.LEFT));
            list.AddRange(_pivot.GetBoardsInDirection(JMF_DIRECTION.RIGHT));
        }
        else if (_performPower == PERFORMPOWER.VERTICAL) {
            list.AddRange(_pivot.GetBoardsInDirection(JMF_DIRECTION.UP));
            list.AddRange(_pivot.GetBoardsInDirection(JMF_DIRECTION.DOWN));
        }

        if (_pivot.PND is WoodenBowlPanel) {
            if (_pivot.Panel.previewData == null) {
                _pivot.Panel.previewData = 5;
            }
            else {
                _pivot.Panel.previewData = (int)_pivot.Panel.previewData + 5;
            }
        }

        for (int i = 0; i < list.Count; ++i) {
            if (list[i].PND is WoodenBowlPanel) {
                if (list[i].Panel.previewData == null) {
                    list[i].Panel.previewData = 5;
                }
                else { 
                    list[i].Panel.previewData = (int)list[i].Panel.previewData + 5;
                }
            }
        }

        // Pivots are removed after the totals are added, so bowls under the specials are still
        // counted.
        for (int j = 0; j < pivotList.Count; ++j)
            list.Remove(pivotList[j]);

        return list;
    }
}
