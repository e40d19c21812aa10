/*
 * Declares a non-generic class with no fields and only an empty public constructor.
 */
using UnityEngine;

class SingletonComponent {
    public SingletonComponent() {

    }
}
