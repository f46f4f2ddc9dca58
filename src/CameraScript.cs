/*
 * Runs a mouse-driven orbit camera around the player. This object acts as a rig that mouse axes
 * push along its own up and right axes, then is pulled back to a fixed distance from the player.
 * The visible _camera eases toward the rig each frame. playerDirector is placed at the rig and
 * turned toward a point level with the rig above the player, giving a horizontal forward axis from
 * camera to player. The orbit radius steps with camera height.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
      [SerializeField] private float cameraSensitivity = 5;
    public GameObject player;
    private float _currentXAngle;
    private float _currentYAngle;
    [SerializeField] private float distance;

    public GameObject playerDirector;

    public GameObject equalizer;

    public GameObject _camera;
    public GameObject cameraDirector;
   
    private void Awake()
    {
        // Fixed starting offset before the first Update pulls the rig onto its orbit.
        transform.position = new Vector3(0, 2, -5);
    }

    private void Update()
    {
        
     
        transform.LookAt(cameraDirector.transform);
        _camera.transform.LookAt(cameraDirector.transform);

        // Mouse movement shifts the rig along its local axes. The next line's normalisation turns
        // that shift into rotation around the player.
        transform.position += (transform.up * Input.GetAxis("Mouse Y") * cameraSensitivity * Time.deltaTime);

        transform.position += (transform.right * Input.GetAxis("Mouse X") * cameraSensitivity * Time.deltaTime);

        // Keeps the direction but sets the length. For example, a rig 10 units from the player
        // with distance 5 is pulled in to 5 units along the same line.
        transform.position = (transform.position - player.transform.position).normalized * distance + player.transform.position;

        // Slerp by sensitivity times frame time moves the camera part of the way each frame, so it
        // trails the rig.
        _camera.transform.position = Vector3.Slerp(_camera.transform.position, transform.position, cameraSensitivity * Time.deltaTime);

        // Keeps the player's x and z but uses the rig's height, so playerDirector's LookAt ignores
        // vertical tilt.
        equalizer.transform.position = new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z);

        playerDirector.transform.LookAt(equalizer.transform);
        playerDirector.transform.position = transform.position;
      // Height bands: above 3 gives a radius of 8, below 1 gives 2, from 1 to 2 gives 5, and from
      // 2 to 3 gives 7. At exactly 3 no branch matches and the distance stays unchanged.
      if (_camera.transform.position.y > 3)
        {
            distance = 8;
        }else if(_camera.transform.position.y < 1)
        {
            distance = 2;
        }else if(_camera.transform.position.y < 2)
        {
            distance = 5;
        }else if(_camera.transform.position.y < 3)
        {
            distance = 7;
        }
    }
    


}
