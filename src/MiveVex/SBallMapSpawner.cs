/*
 * Extends the engine's distance spawner so pooled objects are laid out one after another along the
 * spawner's right axis. Each object's x is then snapped to alternate between two fixed positions.
 * Each new object gets a sort order one above the previous and a color, which is also applied to
 * its child sprites. Colors come from a stack refilled from a randomly chosen palette whenever it
 * runs dry. The last spawned transform, the last chosen x, the color stack and the last popped
 * color carry state from one spawn to the next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MiveVex
{
    internal class SBallMapSpawner : MoreMountains.InfiniteRunnerEngine.DistanceSpawner
    {
        /// <summary>
        /// Drained one color per spawn and refilled from a single palette only when empty.
        /// </summary>
        private Stack<Color> colorStack = new Stack<Color>();

        /// <summary>
        /// The two world x values that spawned objects alternate between; they replace whatever x
        /// the gap placement produced.
        /// </summary>
        public float LeftPositionX;
        public float RightPositionX;

        /// <summary>
        /// Zero is read as "nothing placed yet", which makes the next spawn pick a side at random.
        /// </summary>
        private float lastCreatedPositionX;
        /// <summary>
        /// One of these five palettes is picked at random on each refill; an empty palette yields a
        /// single random color instead.
        /// </summary>
        public Color[] colorList1;
        public Color[] colorList2;
        public Color[] colorList3;
        public Color[] colorList4;
        public Color[] colorList5;

        /// <summary>
        /// With PreserveRatio only the x range is used, giving a uniform scale, for example a roll
        /// of 2 in a 1–3 range gives (2, 2, 2). Children are unparented while the scale changes so
        /// they keep their world size, then reattached.
        /// </summary>
        protected override void MakeNewScale(GameObject go)
        {
            Vector3 vector3;
            if (!this.PreserveRatio)
            {
                vector3 = new Vector3(UnityEngine.Random.Range(this.MinimumSize.x, this.MaximumSize.x),
                    UnityEngine.Random.Range(this.MinimumSize.y, this.MaximumSize.y),
                    UnityEngine.Random.Range(this.MinimumSize.z, this.MaximumSize.z));
            }
            else
            {
                vector3 = Vector3.one * UnityEngine.Random.Range(this.MinimumSize.x, this.MaximumSize.x);
            }

            // Children are copied to a list first, because reparenting while enumerating
            // go.transform would change the sequence being walked.
            List<Transform> children = new List<Transform>();
            foreach (Transform child in go.transform)
            {
                children.Add(child);
            }

            foreach (Transform child in children)
            {
                child.parent = null;
            }

            go.transform.localScale = vector3;
            foreach (Transform child in children)
            {
                child.parent = go.transform;
            }
        }

        protected override void DistanceSpawn(Vector3 spawnPosition)
        {
            GameObject go = this.Spawn(spawnPosition, false);
            // With no object from the pool, the chain is reset so the next spawn is placed fresh,
            // and a random x gap is used as the next spawn distance.
            if (go == null)
            {
                this._lastSpawnedTransform = null;
                this._nextSpawnDistance =
                    UnityEngine.Random.Range(this.MinimumGap.x, this.MaximumGap.x);
                return;
            }

            // The PoolableObject is required because its Size drives placement and the next spawn
            // distance below.
            if (go.GetComponent<MoreMountains.Tools.PoolableObject>() == null)
            {
                throw new Exception(gameObject.name +
                                    " is trying to spawn objects that don't have a PoolableObject component.");
            }

            if (this.SpawnRotatedToDirection)
            {
                go.transform.rotation *= transform.rotation;
            }

            if (go.GetComponent<MoreMountains.InfiniteRunnerEngine.MovingObject>() != null)
            {
                go.GetComponent<MoreMountains.InfiniteRunnerEngine.MovingObject>()
                    .SetDirection(transform.rotation * Vector3.left);
            }

            // Starts at the spawner and moves along its right axis past the previous object so
            // their edges meet. For example, previous local x 4, previous width 2 and new width 3
            // give 4 + 1 + 1.5 = 6.5.
            if (this._lastSpawnedTransform != null)
            {
                go.transform.position = transform.position;
                float lastPT = transform.InverseTransformPoint(this._lastSpawnedTransform.position).x;
                go.transform.position += (transform.rotation *
                                          Vector3.right *
                                          (lastPT + this._lastSpawnedTransform
                                              .GetComponent<MoreMountains.Tools.PoolableObject>().Size.x / 2f +
                                           go.GetComponent<MoreMountains.Tools.PoolableObject>().Size.x / 2f));
                if (this.GapOrigin == GapOriginModes.Self)
                {
                    go.transform.position += transform.rotation *
                                             ClampedPosition(
                                                 MoreMountains.Tools.MMMaths.RandomVector3(this.MinimumGap,
                                                     this.MaximumGap));
                }
                else
                {
                    // Outside Self mode, x gets a random gap, while y and z are offset relative to
                    // the previous object as seen from the new object's space.
                    _gap.x = UnityEngine.Random.Range(this.MinimumGap.x, this.MaximumGap.x);
                    _gap.y = go.transform.InverseTransformPoint(this._lastSpawnedTransform.position).y +
                             UnityEngine.Random.Range(this.MinimumGap.y, this.MaximumGap.y);
                    _gap.z = go.transform.InverseTransformPoint(this._lastSpawnedTransform.position).z +
                             UnityEngine.Random.Range(this.MinimumGap.z, this.MaximumGap.z);
                    go.transform.Translate(this._gap);
                    go.transform.position = transform.rotation *
                                            ClampedPositionRelative(go.transform.position, transform.position);
                }

                if (go.GetComponent<MoreMountains.InfiniteRunnerEngine.MovingObject>() != null)
                {
                    go.GetComponent<MoreMountains.InfiniteRunnerEngine.MovingObject>().Move();
                }
            }

            go.GetComponent<MoreMountains.Tools.PoolableObject>().TriggerOnSpawnComplete();

            // we activate the spawn reactivable collections if needed
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.GetComponent<MoreMountains.InfiniteRunnerEngine.ReactivateOnSpawn>() !=
                    null)
                {
                    child.gameObject
                        .GetComponent<MoreMountains.InfiniteRunnerEngine.ReactivateOnSpawn>()
                        .Reactivate();
                }
            }

            // Half this object's width becomes the distance before the next spawn, replacing any
            // random gap.
            this._nextSpawnDistance = go.GetComponent<MoreMountains.Tools.PoolableObject>().Size.x / 2f;


            // The first placement picks a side at random; after that the object goes to whichever
            // side the previous one did not use.
            if (lastCreatedPositionX == 0f)
            {
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    lastCreatedPositionX = LeftPositionX;
                }
                else
                {
                    lastCreatedPositionX = RightPositionX;
                }
            }
            else if (lastCreatedPositionX == LeftPositionX)
            {
                lastCreatedPositionX = RightPositionX;
            }
            else
            {
                lastCreatedPositionX = LeftPositionX;
            }


            go.transform.position = new Vector3(lastCreatedPositionX,
                go.transform.position.y, go.transform.position.z);
            // SetColor
            SpriteRenderer spawnSpriteRenderer = go.GetComponent<SpriteRenderer>();

            // Each object draws one sort order above the previous, so newer objects render on top;
            // the first keeps its prefab order.
            if (_lastSpawnedTransform != null)
            {
                SpriteRenderer lastSpawnSpriteRender =
                    _lastSpawnedTransform.GetComponent<SpriteRenderer>();
                if (lastSpawnSpriteRender != null)
                {
                    spawnSpriteRenderer.sortingOrder = lastSpawnSpriteRender.sortingOrder + 1;
                }
            }

            spawnSpriteRenderer.color = SelectColorFromStack();
            // Alpha is forced to 1, so palette entries with any transparency still render opaque.
            spawnSpriteRenderer.color = new Color(spawnSpriteRenderer.color.r,
                spawnSpriteRenderer.color.g,
                spawnSpriteRenderer.color.b, 1f);
            // GetComponentsInChildren also returns the object's own renderer, so the color and
            // order it already has are simply reassigned.
            DrawColorToChildren(spawnSpriteRenderer, spawnSpriteRenderer.color);
            // Remembered for the next call's placement and sort order.
            this._lastSpawnedTransform = go.transform;
        }

        private void DrawColorToChildren(SpriteRenderer spawnedObject, Color color)
        {
            SpriteRenderer[] spawnObjectsChildrenSpriteRenderers =
                spawnedObject
                    .GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0;
                 i < spawnObjectsChildrenSpriteRenderers.Length;
                 i++)
            {
                spawnObjectsChildrenSpriteRenderers[i].color =
                    color;
                spawnObjectsChildrenSpriteRenderers[i].sortingOrder =
                    spawnedObject.sortingOrder;
            }
        }

        /// <summary>
        /// Starts as all-zero (clear black) until the first pop.
        /// </summary>
        private Color lastPopColor;

        private Color SelectColorFromStack()
        {
            Color color;

            if (colorStack.Count == 0)
            {
                Color[] colorList = null;
                // The integer overload excludes the upper bound, so this yields 1 to 5.
                switch (UnityEngine.Random.Range(1, 6))
                {
                    case 1:
                        colorList = colorList1;
                        break;

                    case 2:
                        colorList = colorList2;
                        break;

                    case 3:
                        colorList = colorList3;
                        break;

                    case 4:
                        colorList = colorList4;
                        break;

                    case 5:
                        colorList = colorList5;
                        break;

                    default:
                        colorList = colorList1;
                        break;
                }


                MoreMountains.Tools.MMLists.Shuffle(colorList);
                // The fallback is a random hue at full saturation with brightness between 0.5 and
                // 1.
                if (colorList.Length == 0)
                {
                    colorStack.Push(UnityEngine.Random.ColorHSV(0, 1, 1, 1, 0.5f, 1f));
                }
                else
                {
                    for (int counter = 0; counter < colorList.Length; counter++)
                    {
                        colorStack.Push(colorList[counter]);
                    }
                }
            }

            color = colorStack.Pop();
            // Avoids repeating the previous color: if the top matches and another color remains,
            // that entry is discarded and the next one is used. For example, with red last, a
            // stack top of red and then blue returns blue and drops the red. Only one retry is
            // made, so duplicates in a palette can still repeat.
            if (lastPopColor == color && colorStack.Count > 0)
            {
                color = colorStack.Pop();
            }

            lastPopColor = color;
            return color;
        }
    }
}
