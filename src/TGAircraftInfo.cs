using UnityEngine;

/*
    UTILIZADO PARA SETAR O NOME CORRETO DO AVIÃO, ALÉM DE SETAR A TAG
    UTILIZADO APENAS NO INÍCIO DA FASE, EM PLAY
    DEVE SER COLOCADA ESTE SCRIPT NO PREFAB DO AVIÃO NA FASE, NA HIERARQUIA MAIOR E COM A TAG DE AIRPLANE E NUNCA MUDAR ESTA TAG
    O PREFAB DA FASE DEVE SER IGUAL AO PREFAB ORIGINAL DO AVIÃO
    TEM QUE ASSOCIAR TUDO CORRETO
*/
public class TGAircraftInfo : MonoBehaviour {
    public string aircraftName;
    public string prefabName;
    public string family;

    public string[] liveryAirlines;
	public string[] liveryCargo;

    public bool isCargoAirplane;


    public TGAircraftBuilder.AircraftPadrao aircraftType;

    public bool haveGear;
    public bool haveSpoiler;

    public Transform posWheelFront;
    public Transform posWheelLeft;
    public Transform posWheelRight;

    public float aircraftSize;
    public float aircraftSizeWings;

    /// <summary>
    /// 0 fuel turbine, 1 jet turbine, 2 propeller.
    /// </summary>
    public int engineTypeImage; // 0 - fuel turbine ; 1 - jet turbine ; 2 - propeller

    public string emptyWeight;
    public string maximumWeight;
    public string crusinSpeed;
    public string maximuSpeed;
    public string engineInfos;

    public string materialCabine;
    public string materialCabineOpacity;

    public bool haveSky;

}
