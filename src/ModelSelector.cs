/*
 * Menu button that holds a models array and an EAnimsType value; touching it runs an empty
 * handler.
 */
using UnityEngine;

public class ModelSelector : MenuButton {
    public GameObject[] models;
    public EAnimsType changeDirectory;

    public override void OnTouch() {

    }
}
