using System;
using System.Linq;
using System.Collections;

namespace Duku
{
    public enum DukuStatus
    {
        LOCKED,
        UNLOCKED
    }

    public enum DukuValues
    {
        EMPTY = -1
    }

    /// <summary>
    /// Backtracking solver over a square grid that it fills in place, so the caller's array ends up
    /// holding the result.
    /// </summary>
    public class DukuGrid
    {
        private int[][] numericGrid = null;
        private DukuStatus[][] statusGrid = null;
        private int nRowsColumns = 0;
        private int nSubGridSize = 0;

        /// <summary>
        /// The array is kept by reference, not copied. Only row 0 is checked for squareness, and -1
        /// marks an empty cell.
        /// </summary>
        public DukuGrid(ref int[][] numericGrid)
        {
            if (numericGrid.Length < 1 ||
                numericGrid.Length != numericGrid[0].Length)
                throw new Exception("Duku grids must be square");

            nRowsColumns = numericGrid.Length;

            this.numericGrid = numericGrid;
            // nSubGridSize stays 0 for sizes that are not perfect squares, so sub-grid checks must
            // be off for them or the division by it throws.
            if (DukuUtil.PerfectSquare(nRowsColumns))
                nSubGridSize = (int)Math.Sqrt(nRowsColumns);

            // Initialize the status array using the value array
            
            statusGrid = new DukuStatus[numericGrid.Length][];
            // Cells given a value are LOCKED and never overwritten. Empty cells are UNLOCKED and
            // open to search.
            for(int nRow=0; nRow < statusGrid.Length; nRow++)
            {
                statusGrid[nRow] = new DukuStatus[numericGrid[0].Length];
                for (int nColumn = 0; nColumn < statusGrid[nRow].Length; nColumn++)
                    if( this.numericGrid[nRow][nColumn] == (int)DukuValues.EMPTY)
                        statusGrid[nRow][nColumn] = DukuStatus.UNLOCKED;
                    else
                        statusGrid[nRow][nColumn] = DukuStatus.LOCKED;
            }
        }

        public bool Compute(bool applyPerfectSquares)
        {
            return Compute(0, 0, applyPerfectSquares);
        }

        /// <summary>
        /// Visits cells in row-major order. It returns true once every later cell is filled
        /// consistently, and restores -1 on any unlocked cell it fails to fill.
        /// </summary>
        public bool Compute(int row, int col, bool applyPerfectSquares)
        {
            // Increment to the next cell
            int nNextRow = row, nNextCol = col;
            // NextRowCol moves the copies forward, and false means (row, col) is the final cell.
            bool bLast = !NextRowCol(ref nNextRow, ref nNextCol);

            // If this is a LOCKED cell, get out
            if (statusGrid[row][col] == DukuStatus.LOCKED)
                if (bLast) 
                    return true; // On the last one; we'll test results in the for loop below
                else
                    return Compute(nNextRow, nNextCol, applyPerfectSquares);

            // The list holds the values not yet used in this cell's row, column and, if enabled,
            // sub-grid.
            ArrayList arrPotentialVals = new ArrayList(nRowsColumns);

            // Prepopulate a list with all possible values [1..nRowsColumns]
            for (int nVal = 1; nVal <= nRowsColumns; nVal++)
            {
                bool bFound = false;

                // check column repetition
                for (int nTestRow = 0; nTestRow < nRowsColumns && !bFound; nTestRow++)
                {
                    if (numericGrid[nTestRow][col] == nVal)
                    {
                        bFound = true;
                    }
                }

                // check row repetition
                for (int nTestCol = 0; nTestCol < nRowsColumns && !bFound; nTestCol++)
                {
                    if (numericGrid[row][nTestCol] == nVal)
                    {
                        bFound = true;
                    }
                }

                // if applicable, check sub-grid repetition
                if (applyPerfectSquares)
                {
                    // These give the last row and column of this cell's block, e.g. size 3, row 4
                    // gives 3*(1+1)-1 = 5, so rows 3..5 are scanned.
                    int nLastRow = nSubGridSize * (row / nSubGridSize + 1) - 1;
                    int nLastCol = nSubGridSize * (col / nSubGridSize + 1) - 1;

                    for (int nTestRow = nLastRow - (nSubGridSize - 1); nTestRow <= nLastRow; nTestRow++)
                    {
                        for (int nTestCol = nLastCol - (nSubGridSize - 1); nTestCol <= nLastCol; nTestCol++)
                        {
                            if (numericGrid[nTestRow][nTestCol] == nVal)
                                bFound = true;
                        }
                    }
                }
                if (!bFound)
                    arrPotentialVals.Add(nVal);
            }


            // If this is the last comparison, accept a value from the list of potentials (if one exists)
            if (bLast && arrPotentialVals.Count > 0)
            {
                // On the last cell any candidate completes the grid, so the first one is taken.
                numericGrid[row][col] = (int)arrPotentialVals[0];
                return true;
            }
            else
            {
                //
                // Move on to the next cell
                //

                foreach (int nVal in arrPotentialVals)
                {
                    // The value is written before recursing so that later cells see it in their
                    // repetition checks.
                    numericGrid[row][col] = nVal;

                    // If we find a valid decendent, everything in decendants is determined
                    if (Compute(nNextRow, nNextCol, applyPerfectSquares))
                        return true;
                }
                // No valid decendents found; invalidate this cell 
                numericGrid[row][col] = (int)DukuValues.EMPTY;
                // Reaching this point makes the caller try its next candidate.
                return false;
            }
        }

        public int [][] NumericGrid
        {
            get
            {
                return numericGrid;
            }
        }
        
        /// <summary>
        /// Advances col, then row, in row-major order. It wraps to (0,0) and returns false after
        /// the bottom-right cell.
        /// </summary>
        private bool NextRowCol(ref int row, ref int col)
        {
            col++;
            if (col == nRowsColumns)
            {
                col = 0;
                row++;
            }
            if(row == nRowsColumns)
            {
                row = 0;
                return false;   // Abort, this is the last cell
            }

            return true;    // Return true if there's another cell to process
        }
    }
}
