/*
 * Forwards trigger-enter events on this object's collider to IEventPlay listeners, each registered
 * with its own tag filter. A listener receives the entering object and this trigger's GameObject,
 * so one listener can tell apart several of its triggers.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ChildTriggerComponent : MonoBehaviour {
    List<TriggerSet> _listTriggers;
    GameObject _gameObject;
    void Awake() {
        _gameObject = gameObject;
    }
    void OnTriggerEnter(Collider other) {
        // Nothing happens until at least one listener is registered.
        if (_listTriggers == null || _listTriggers.Count <= 0) {
            return;
        }
        for (int i = 0; i < _listTriggers.Count; i++) {
            var set = _listTriggers[i];
            if (other.CompareTag(set.targetTag)) {
                set.onTrigger.OnAreaDetected(other.gameObject, _gameObject);
            }
        }
    }

    public void AddOnTriggerListener(IEventPlay trigger, string targetTag) {
        if (_listTriggers == null) {
            _listTriggers = new List<TriggerSet>();
        }
        // Duplicates are not checked, so a listener added twice with the same tag is called twice
        // per entry.
        _listTriggers.Add(new TriggerSet(trigger, targetTag));
    }

    public class TriggerSet {
        public IEventPlay onTrigger;
        public string targetTag;

        public TriggerSet(IEventPlay trigger, string targetTag) {
            this.onTrigger = trigger;
            this.targetTag = targetTag;
        }
    }
}
