using System;
using DG.Tweening;
using UnityEngine;
using meldenex.control;
using meldenex.control.platforms;
using meldenex.data.location;
using meldenex.utils;

namespace meldenex.map {
    // Crosses the explored map each time a wheel spin is due; a tap pays gold and opens the zeppelin reward.
    public class Zeppelin: MonoBehaviour {
        public SpriteRenderer sprite;

        public void SetOff() {
            gameObject.SetActive(false);
            // Hidden while the check runs; it shows again only when a spin is due.
            GameControl.game.gameSparks.CheckZeppelinReward(false, OnSpinChecked);
        }

        // From one corner of the explored map to the opposite one, on a random heading: NE, SE, NW or SW.
        private void OnSpinChecked(bool available, string reward, int elapsed) {
            if (!available) {
                // Checks again when the wait is over: elapsed 300 waits 180 seconds.
                DOVirtual.DelayedCall(GameSparksControl.ZeppelinSeconds - elapsed, SetOff);
                return;
            }
            float left = float.MaxValue, right = float.MinValue, bottom = float.MaxValue, top = float.MinValue;
            foreach (Area area in GameControl.game.map.idAreas.Values) {
                if (!area.explored) continue;
                foreach (Tile tile in area.tiles) {
                    Vector3 position = HexMap.GetPosition(tile.coords.row, tile.coords.col);
                    left = Math.Min(left, position.x);
                    right = Math.Max(right, position.x);
                    bottom = Math.Min(bottom, position.y);
                    top = Math.Max(top, position.y);
                }
            }
            int heading = UnityEngine.Random.Range(0, 4);
            // Heading 0 is NE, 1 SE, 2 NW, 3 SW; GetZeppelin picks the sprite by that number.
            bool east = heading < 2, north = heading % 2 == 0;
            sprite.sprite = GameControl.game.values.graphicAssets.GetZeppelin(heading);
            transform.position = new Vector3(east ? left : right, north ? bottom : top, 0f);
            gameObject.SetActive(true);
            // The crossing lasts ZeppelinSeconds at even speed and ends with a new check.
            transform.DOMove(new Vector3(east ? right : left, north ? top : bottom, 0f), GameSparksControl.ZeppelinSeconds).SetEase(Ease.Linear).OnComplete(SetOff);
        }

        // A tap: gold at the wheel's rate, shown as the zeppelin reward's first reward.
        void OnMouseDown() {
            GameControl game = GameControl.game;
            // 7% of the session's cash, the same rate as the wheel's gold.
            double gold = game.map.cashSession * 0.07f;
            game.map.AddCash(gold, false);
            gameObject.SetActive(false);
            game.uiZeppelinReward.Open(Formater.FormatNumber(gold, true));
        }
    }
}
