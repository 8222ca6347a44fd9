/*
 * Engine pipeline stages numbered 0 to 5, with each main stage followed by its Post stage.
 */
namespace RLD
{
//-----------------------------------

public enum GizmosEnginePipelineStage
{
    Update = 0,
    PostUpdate = 1,
    Render = 2,
    PostRender = 3,
    GUI = 4,
    PostGUI = 5
}

//-----------------------------------

} // end namespace
