/*
 * Two coroutines move this object toward _target and back to its start at _speed units per second,
 * restoring the start rotation once back. Neither is started in this class. Each loops until the
 * position equals its end point exactly, which MoveTowards reaches without overshooting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpikeScript : MonoBehaviour
{
    private Quaternion _startRotation;
    private Vector3 _startPosition;
    public Vector3 _target;
    [SerializeField] private float _speed;
    public BossScript BossScript;
    public BossAudio BossAudio;
    // Start is called before the first frame update
    void Start()
    {
        _startPosition = transform.position;
        _startRotation = transform.rotation;
    }
    IEnumerator spikeAttack()
    {
        while (transform.position != _target) {
            transform.position = Vector3.MoveTowards(transform.position, _target, _speed * Time.deltaTime);
            yield return null;
            }
        }
    IEnumerator SpikeRecall()
    {
        while (transform.position != _startPosition)
        {
            transform.position = Vector3.MoveTowards(transform.position, _startPosition, _speed * Time.deltaTime);
            yield return null;
        }
        transform.rotation = _startRotation;
    }
}
