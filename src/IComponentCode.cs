/*
 * Contract for a configurable component tied to a LandCode: it saves its values as one string,
 * reloads them, raises and handles EventComponent events, resets to stored initial values, and
 * copies settings from another component.
 */
using System.Collections.Generic;

public interface IComponentCode
{
    string customName { get; set; }
    string orderName { get; set; }
    string id { get; set; }
    ComponentType ComponentType { get; set; }
    LandCode landCode { get; set; }

    void Start();
    string ReturnValuesStringToSaveData();
    /// <summary>
    /// Loading takes the data already split into a string array, while saving returns a single
    /// string.
    /// </summary>
    void LoadValuesFromStringData(string[] data);
    void HandleEvent(EventComponent eventToRise);
    List<EventComponent> MyEvents();
    void OnDestroy();

    void OnPlayerEnterTheLand();

    void SetInitialValuesForObject();

    void LoadObjectBackToInitialValues();

    void ApplyDuplication(IComponentCode sourceComponentToDuplicate);
}
