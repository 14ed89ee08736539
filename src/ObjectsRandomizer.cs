using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Picks the next object by weights that add up over all rules whose distance has been reached.
/// </summary>
public class ObjectsRandomizer {

	// текст правил должен быть в таком формате:
	// 1-й параметр - distance - это начало дистанции, с которой правила будут срабатывать
	// 2-й параметр - type - это тип объекта
	// 3-й параметр - weight - это вес объекта
	// для одной дистанции может быть много правил
	// даже для одного типа объекта может быть несколько правил - например для разных моделек
	// порядок правил не важен, но важно чтобы первым был distance
	public static string[] Rules =
	{
		"0;" + Obstacle.Type() + ";1",
		"0;" + Star.Type() + ";1",
		"0;" + SpeedBoosterUp.Type() + ";0",
		"0;" + SpeedBoosterDown.Type() + ";0",
		"0;" + Group.Type() + ";0",

		"5;" + Obstacle.Type() + ";1",

		"11;" + Obstacle.Type() + ";1",

		"30;" + Star.Type() + ";1",

		"51;" + Group.Type() + ";1",

		"60;" + Obstacle.Type() + ";1",

		"70;" + SpeedBoosterUp.Type() + ";1",
		"71;" + Group.Type() + ";2",

		"81;" + Star.Type() + ";1",

		"90;" + Obstacle.Type() + ";1",

		"102;" + Obstacle.Type() + ";3",

		"150;" + Group.Type() + ";3",
		"151;" + Star.Type() + ";2",

		"200;" + SpeedBoosterUp.Type() + ";2",
		"201;" + SpeedBoosterDown.Type() + ";1",
		"202;" + Obstacle.Type() + ";1",

		"250;" + Group.Type() + ";5",

		"300;" + Group.Type() + ";2",
		"301;" + SpeedBoosterUp.Type() + ";1",
	};

	/// <summary>
	/// Multiplayer rules; stars stay 0 here and are also skipped when picking.
	/// </summary>
	public static string[] MPRules =
	{
		"0;" + Obstacle.Type() + ";5",
		"0;" + Star.Type() + ";0",
		"0;" + SpeedBoosterDown.Type() + ";1",
		"0;" + SpeedBoosterUp.Type() + ";1",
		"0;" + Group.Type() + ";0",

		"50;" + SpeedBoosterUp.Type() + ";2",
		"52;" + Group.Type() + ";3",

		"100;" + Group.Type() + ";1",
		
		"150;" + Group.Type() + ";2",
		"151;" + SpeedBoosterUp.Type() + ";2",
		
		"200;" + Group.Type() + ";2",
		"250;" + SpeedBoosterUp.Type() + ";1",
	};

	// список правил в готовом формате для выборки объекта
	private static List<RandomizerRule> _rules = null;
	// список правил для мультиплеера
	private static List<RandomizerRule> _mp_rules = null;

	// ссылка на объекты, в которых хранятся модели объектов для расстановки
	private static Objects objects = null;
	
	// функция вызывающая случайный объект для дистанции
	// distance - дистанция, на которой будет держаться объект
	// return - возвращает созданный объект
	public static ObjectItem RandomObstacleIn(int distance, bool isMultiplayer=false) {
		// значение равное весу всех объектов
		int allWeight;
		// получаем список с весами всех объектов для текущей дистанции
		Dictionary<string, int> weightMap = isMultiplayer ? CalcWeightsForMP(distance, out allWeight) : CalcWeightsForSP(distance, out allWeight);
		
		// объект, который будет вызван
		string resultObject = "null";
		// доп. параметр, для выборки какой-либо модельки для объекта
		int randomAngleIndex = 0;
		// параметр для выборки какой-либо модельки для объекта
		int objectModel = 1;

		// star weight or percent in allWeght
		int starWeight = weightMap[Star.Type()];
		
		// случайное число
		int randomNumber = UnityEngine.Random.Range(0, allWeight - (isMultiplayer ? starWeight : 0));
		// координата начала дипаппазона для всех объектов в weightMap
		int weightRangeStart = 0;

		// выбор объекта
		foreach (KeyValuePair<string, int> weightRule in weightMap) {

			// In multiplayer star weight is taken out of both the range and the walk, so a star
			// can never be picked.
			int weight = (isMultiplayer && weightRule.Key == Star.Type()) ? 0 : weightRule.Value;

			// выбираем объект в диапазоне
			if(randomNumber >= weightRangeStart && randomNumber < weightRangeStart + weight) {
				// No break: ranges do not overlap, so at most one entry matches; if allWeight is 0
				// nothing matches and "null" is returned.
				resultObject = weightRule.Key;
			}
			
			weightRangeStart += weight;			
		}
		
		// выбор модельки для созданного объекта
		randomAngleIndex = UnityEngine.Random.Range(0, 8);
		
		if(resultObject == Star.Type()) {
			objectModel = UnityEngine.Random.Range(1, objects.stars.Length + 1);
		}
		
		if(resultObject == Obstacle.Type()) {
			objectModel = UnityEngine.Random.Range(1, objects.obstacles.Length + 1);
		}
		
		if(resultObject == SpeedBoosterUp.Type()) {
			objectModel = UnityEngine.Random.Range(1, objects.speedBoostersUp.Length + 1);
		}
		
		if(resultObject == SpeedBoosterDown.Type()) {
			objectModel = UnityEngine.Random.Range(1, objects.speedBoostersDown.Length + 1);
		}
		
		return new ObjectItem(resultObject, objectModel, randomAngleIndex);
	}

	// парсит правила вида - элемент из Rules в удобный формат хранения для алгоритма выборки
	private static List<RandomizerRule> ParseRules(string[] rules_) {
		// результат
		List<RandomizerRule> result = new List<RandomizerRule>();

		// пробегаемся по всему массиву правил
		for (int i = 0; i < rules_.Length; i++) {
			// выделяем компоненты из строки правила
			string[] components = rules_[i].Split(';');

			// считываем компоненты строки
			string type = components[1];

			// Each rule must be "distance;type;weight"; a non-integer distance or weight throws
			// with the rule index.
			int distance, weight;
			// проверяем на ошибки
			if(!int.TryParse(components[0], out distance) || !int.TryParse(components[2], out weight)) {
				throw new ArgumentException("Error Parse value in line :" + i + " -> " + rules_[i]);
			}

			int lastIndex = result.Count - 1;

			// если элемент уже существует в результирующем массиве
			if(result.Count > 0 && result[lastIndex].distance == distance) {
				// тогда добавляем или дополняем информацию из правила в результирующую структуру
				if(result[lastIndex].weightMap.ContainsKey(type)) {
					// A repeated type at the same distance adds its weight. Example: two Obstacle
					// rules of 1 and 2 give 3.
					result[lastIndex].weightMap[type] += weight;
				}
				else {
					result[lastIndex].weightMap.Add(type, weight);
				}
			}
			else {
				// создаём новое правило для новой дистанции
				RandomizerRule newRule = new RandomizerRule();
				newRule.distance = distance;
				newRule.weightMap.Add(type, weight);
				result.Add(newRule);
			}
		}
		return result;
	}

	// function for calculate weight rules for SP
	private static Dictionary<string, int> CalcWeightsForSP(int distance, out int allWeight) {
		// Parsed once and cached; edits to Rules after the first call are not picked up.
		if(_rules == null) {
			_rules = ParseRules(Rules);
		}

		Dictionary<string, int> weightMap = new Dictionary<string, int>();
		allWeight = CalcWeights(_rules, distance, weightMap);

		return weightMap;
	}
	
	// function for calculate weight rules for MP
	private static Dictionary<string, int> CalcWeightsForMP(int distance, out int allWeight) {
		if(_mp_rules == null) {
			_mp_rules = ParseRules(MPRules);
		}
		
		Dictionary<string, int> weightMap = new Dictionary<string, int>();
		allWeight = CalcWeights(_mp_rules, distance, weightMap);
		
		return weightMap;
	}

	// function for calculate weight rules for concrete rules list
	private static int CalcWeights(List<RandomizerRule> rulesList, int distance, Dictionary<string, int> weightMap) {
		// cache objects reference
		if(objects == null) {
			// Objects is cached on first use, so Game.Instance.objects must exist before the first
			// pick.
			objects = Game.Instance.objects;
		}

		// default weight map
		weightMap.Add(Obstacle.Type(), 0);
		weightMap.Add(Star.Type(), 0);
		weightMap.Add(SpeedBoosterUp.Type(), 0);
		weightMap.Add(SpeedBoosterDown.Type(), 0);
		weightMap.Add(Group.Type(), 0);
		
		// создание распределения
		// вычисляем значения для weightMap из правил
		foreach(RandomizerRule rule in rulesList) {
			// если дистанция из правил меньше переданной дистанции, то распределение получается из этого правила
			if(rule.distance <= distance) {
				// прибавляем к каждому правилу соответствующее значения веса
				foreach(KeyValuePair<string, int> pair in rule.weightMap) {
					// прибавляем к значению правила распидление объекта введённое в правило
					// weightMap[pair.Key] - значение из заданного распределения где элемент pair.Key - распределение объекта (какой процент объекта)
					// pair.Value - значение из распределения текущего правила
					// pair.Key - текущий вид объекта
					weightMap[pair.Key] += pair.Value;
					
					// если мы дошли до отрицательного значения, выставляем ноль, чтобы не было отрицательных вероятностей
					if(weightMap[pair.Key] < 0) {
						// A negative weight is clamped to 0 straight after each rule, so it does
						// not carry on into later rules.
						weightMap[pair.Key] = 0;
					}
				}
			}
		}
		
		// вычисляем сумму всех значений, чтобы понимать диапазон, в пределах которого будет союзно выбрано случайное число, которое укажет вид объекта
		int tempAllWeight = 0;
		// The total sets the random range; 0 makes every roll miss and the pick become "null".
		foreach(KeyValuePair<string, int> pair in weightMap) {
			tempAllWeight += pair.Value;
		}
		
		// all weight -> edited [global]
		return tempAllWeight;
	}
}

/// <summary>
/// All weights that start at one distance, keyed by type name.
/// </summary>
class RandomizerRule
{
	public int distance = 0; // distance from this rule is berin
	public Dictionary<string, int> weightMap = new Dictionary<string, int>(); // values what defined object occurence percent
}
