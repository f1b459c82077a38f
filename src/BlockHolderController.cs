/*
 * A board cell that spawns a block element prefab as its child, keeps it as the attached block and
 * keeps that block's data position matched to the cell's board position. The getters and the
 * neighbour erase go through the attached element, so they rely on CreateElement having run first.
 */
using System;
using UnityEngine;

public class BlockHolderController : MonoBehaviour
{

	public Vector2 boardPosition;

	protected BlockElementController attachedBlock;

	public void CreateEmptyElement()
	{
		BlockData value = new BlockData();
		value.level = 0;
		this.CreateElement(value, false);
	}

	public void CreateElement(BlockData value, bool checkBoardAfterwards)
	{
		// The cell's board position replaces whatever position the data arrived with, so the block
		// always reports this cell.
		value.position = this.boardPosition;
		GameObject element = Instantiate(Resources.Load(PrefabsModel.BlockElement)) as GameObject;
		element.transform.SetParent(transform, false);
		element.transform.localScale = Vector3.one;
		// Offset by -2 on z from the holder so the element sits apart from it in depth.
		element.transform.localPosition = new Vector3(0f, 0f, -2f);
		element.GetComponent<BlockElementController>().SetData(value);
		element.GetComponent<BlockElementController>().AddInputListeners();
		this.attachedBlock = element.GetComponent<BlockElementController>();
		if (checkBoardAfterwards)
		{
			GameBoardController.GetInstance().CheckBoard(false, false);
		}
	}

	public void EraseElement()
	{
	}

	public void EraseElementAndNeighbours(Vector2 origin)
	{
		this.attachedBlock.EraseElementAndNeighbours(origin);
	}

	public BlockElementController GetBlockElement()
	{
		return this.attachedBlock;
	}

	public BlockData GetBlockData()
	{
		return this.attachedBlock.GetData();
	}

	public void SetBoardPos(Vector2 value)
	{
		this.boardPosition = value;
		// Before any element exists there is no block data, so only the stored position changes.
		if (this.attachedBlock != null)
		{
			this.attachedBlock.GetData().position = value;
		}
	}

	public Vector2 GetBoardPos()
	{
		return this.boardPosition;
	}
}
