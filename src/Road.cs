using UnityEngine;

/// <summary>
/// Loops a fixed set of road groups by moving the one behind the camera to the front.
/// </summary>
public class Road : MonoBehaviour {

	// Road groups
	public Transform[] roadGroups;

	// position of best score 
	public Transform bestScoreTransform;

	// finish transform
	public Transform finishTransform;

	// current road index
	private int _currentIndex = 0;
	// current road position z
	private int _currentPositionZ = 0;
	// groups count
	private int _roadGroupsCount = 0;
	// group width
	private int _groupWidth = 200;

	// camera transform
	private Transform _cameraTransform;

	// temp position
	private Vector3 _tempPosition;

	// Called by unity engine on game start
	private void Start () {
		// cache road groups count
		_roadGroupsCount = roadGroups.Length;

		// cache camera transform
		_cameraTransform = Game.Instance.mainCamera.transform;
	}

	// LateUpdate is called just before the game will drow the frame
	private void LateUpdate () {
		// if hero is run
		if(Game.Instance.heroes.isRun) {
			// at opposive direction
			// Перестановка групп дорожки
			// если камера улетела за одну из дорожек
			if(_cameraTransform.position.z - _groupWidth >= _currentPositionZ) {
				// если это так, то передвинем эту группу за пределы обзора камеры
				_tempPosition = roadGroups[_currentIndex].position;
				// Front edge is the current start plus all groups. Example: 4 groups at 200 sends
				// the group at 0 to 800.
				_tempPosition.z = _currentPositionZ + _groupWidth * _roadGroupsCount;
				roadGroups[_currentIndex].position = _tempPosition;
					
				// перемещаем блок перед передвинутой дорожкой
				_currentPositionZ += _groupWidth;
					
				_currentIndex ++;
					
				// если сдвигом групп дорожки добрались до последней группы
				// то циклически переходим на новый круг с начала
				if(_currentIndex >= _roadGroupsCount) {
					// Index wraps so groups are reused in the same order each cycle.
					_currentIndex = 0;
				}
			}
		}
	}

	public void Reset() {
		_currentIndex = 0;
		_currentPositionZ = 0;
		
		for (int i = 0; i < roadGroups.Length; i++) {
			// Puts groups back to back from z 0, matching _currentIndex 0 and _currentPositionZ 0.
			roadGroups[i].position = new Vector3(roadGroups[i].position.x, roadGroups[i].position.y, i*_groupWidth);
		}

		// Best score is in units of 20 along z, the same scale the star objects use.
		bestScoreTransform.position = new Vector3(0.0f, 0.0f, AppData.Instance.bestScore * 20);

		bestScoreTransform.gameObject.SetActive(false);

		finishTransform.position = new Vector3(0.0f, 0.0f, -20.0f);
		finishTransform.gameObject.SetActive(false);
	}
	
}
