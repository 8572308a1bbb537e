/*
 * Runs a looping conveyor of block objects that move along local y each frame. Blocks that pass
 * the end point are recycled to the other end and may be given a new sprite through
 * RandomizeSprite. StartSpawn and StopSpawn switch that re-spriting on and off. A kitten block
 * entering the trigger during play asks the game to show this line's tutorial.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Assemblyline : MonoBehaviour
{
    //
    // Fields
    //
    public GameObject BlockPrefab;

    public float BlockSize;

    public Transform StartPoint;

    public Transform EndPoint;

    public AssemblylineDirection direction;

    public TapHere Tutorial;

    /// <summary>
    /// Kept ordered from top (index 0) to bottom, as CreateBlocks lays them out downward from
    /// StartPoint.
    /// </summary>
    private List<GameObject> _blocks = new List<GameObject>();

    private bool _canSpawn = false;

    //
    // Methods
    //
    private void Start()
    {
        CreateBlocks();
    }

    private void Update()
    {
        // This is BlockSize times smoothDeltaTime clamped to 0..1, times GameSpeed; BlockSize 2, a
        // frame of 0.016 and speed 1 give 0.032 per frame.
        float distance = Mathf.Lerp(0f, BlockSize, Time.smoothDeltaTime) * FKSingleton<Game>.Instance.GameSpeed;
        
        // Over a copy, as _blocks is changed while the blocks are moved.
        new List<GameObject>(_blocks).ForEach(delegate(GameObject obj)
        {
            Vector3 localPosition = obj.transform.localPosition;
            localPosition.y = ((direction == AssemblylineDirection.Up) ? (localPosition.y + distance) : (localPosition.y - distance));
            obj.transform.localPosition = localPosition;

            if (localPosition.y < EndPoint.transform.localPosition.y && direction == AssemblylineDirection.Down)
            {
                _blocks.Remove(obj);

                // The bottom block is iterated last, so the top block has already moved this step
                // and placing the recycled block one BlockSize above it keeps spacing even.
                GameObject firstBlock = _blocks[0];
                Vector3 recycledPosition = firstBlock.transform.localPosition;
                recycledPosition.y = recycledPosition.y + BlockSize;
                obj.transform.localPosition = recycledPosition;

                _blocks.Insert(0, obj);
                // The neighbour's block component is passed, so the new sprite can depend on the
                // block next to it.
                if (_canSpawn && FKSingleton<Game>.Instance.Playing && FKSingleton<Game>.Instance.TutorialLeft.Complete && FKSingleton<Game>.Instance.TutorialRight.Complete)
                {
                    obj.SendMessage("RandomizeSprite", firstBlock.GetComponent<AssemblylineBlock>(), SendMessageOptions.DontRequireReceiver);
                }
                else if (_canSpawn && !Tutorial.Complete)
                {
                    obj.SendMessage("RandomizeSprite", firstBlock.GetComponent<AssemblylineBlock>(), SendMessageOptions.DontRequireReceiver);
                    // Outside full play, only one block is re-sprited per StartSpawn while this
                    // line's tutorial is unfinished.
                    _canSpawn = false;
                }
            }
            else if (localPosition.y > StartPoint.transform.localPosition.y && direction == AssemblylineDirection.Up)
            {
                // Mirrors the Down case: a block above StartPoint goes below the bottom block,
                // which is still to move this step.
                _blocks.Remove(obj);

                GameObject lastBlock = _blocks[_blocks.Count - 1];
                Vector3 recycledPosition = lastBlock.transform.localPosition;
                recycledPosition.y = recycledPosition.y - BlockSize + distance;
                obj.transform.localPosition = recycledPosition;

                _blocks.Add(obj);
                if (_canSpawn && FKSingleton<Game>.Instance.Playing && FKSingleton<Game>.Instance.TutorialLeft.Complete && FKSingleton<Game>.Instance.TutorialRight.Complete)
                {
                    obj.SendMessage("RandomizeSprite", lastBlock.GetComponent<AssemblylineBlock>(), SendMessageOptions.DontRequireReceiver);
                }
                else if (_canSpawn && !Tutorial.Complete)
                {
                    obj.SendMessage("RandomizeSprite", lastBlock.GetComponent<AssemblylineBlock>(), SendMessageOptions.DontRequireReceiver);
                    _canSpawn = false;
                }
            }
        });
    }

    private void CreateBlocks()
    {
        _blocks.ForEach(delegate(GameObject obj)
        {
            UnityEngine.Object.Destroy(obj);
            _blocks.Remove(obj);
        });

        // The loop runs while i is below this float, so the count rounds up; a distance of 5 and
        // BlockSize 2 give 2.5 and therefore 3 blocks.
        float numBlocks = Vector3.Distance(this.StartPoint.transform.position, this.EndPoint.transform.position) / BlockSize;
        for (int i = 0; i < numBlocks; i++)
        {
            // Each block starts at StartPoint and is then shifted down by i block sizes in local
            // space after parenting.
            GameObject block = (GameObject)UnityEngine.Object.Instantiate(this.BlockPrefab, this.StartPoint.transform.position, base.transform.rotation);
            block.transform.parent = base.transform;
            block.SendMessage("RandomizeSprite", this.BlockPrefab.GetComponent<AssemblylineBlock>(), SendMessageOptions.DontRequireReceiver);
            Vector3 localPosition = block.transform.localPosition;
            localPosition.y -= i * BlockSize;
            block.transform.localPosition = localPosition;
            this._blocks.Add(block);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only tagged blocks count, and only while playing with this line's tutorial still open.
        if (FKSingleton<Game>.Instance.Playing && !Tutorial.Complete && other.gameObject.tag == "assemblylineblock")
        {
            AssemblylineBlock component = other.gameObject.GetComponent<AssemblylineBlock>();
            // The kitten check is made on the block's current sprite, so it reflects any earlier
            // RandomizeSprite.
            if (FKSingleton<Data>.Instance.IsKitten(component.spriteRenderer.sprite))
            {
                FKSingleton<Game>.Instance.SendMessage("ShowTutorial", this);
            }
        }
    }

    private void StartSpawn()
    {
        // Lets Update give recycled blocks a new sprite.
        this._canSpawn = true;
    }

    private void StopSpawn()
    {
        this._canSpawn = false;
    }
}
